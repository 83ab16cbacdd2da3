/*
 * Holds a character model's appearance as 39 body-part slots, 4 skeleton slots and 28 attachment
 * collections, and forwards changes to the shared NetDisplayManager. The constructor builds each
 * slot with its array index cast to the matching enum value. It also hooks the insert and remove
 * events of every attachment collection, so adding or removing an AttachmentObjectMatrixTuple
 * through Attachments reaches the manager. ModifySlot and ModifySkeleton record one slot and
 * notify the manager at once. Update compares whole new arrays against the stored ones and calls
 * those methods only for slots that differ, reapplying all body parts when any skeleton changes.
 */
using System;
using System.ComponentModel;

using DaltaVex.Utils;
using NWN2_GameModelEnums = DaltaVex.IO.GFF.NWN2_GameModelEnums;

namespace DaltaVex.NetDisplay
{
	/// <summary>
	/// NetDisplayObject - Model
	/// </summary>
	public class NetDisplayModel : NetDisplayObject
	{
        #region Private Member Variables
        /// <summary>
        /// Current animation stance; it starts at the enum's default value and only the Stance
        /// setter changes it.
        /// </summary>
        private ManagedElectron.NWN2_AnimationStance eStance;
        private bool bAffectsWalkmesh;
        /// <summary>
        /// Four skeleton slots indexed by NWN2_AnimatableSlot value. Update reads cNewSkeletons[0]
        /// to [3] without checking length, so a shorter array throws there.
        /// </summary>
        private NetDisplaySkeletonSlot[] cSkeletons = new NetDisplaySkeletonSlot[4];
        /// <summary>
        /// Thirty-nine body-part slots indexed by NWN2_BodyPieceSlot value and by ModifySlot's
        /// iSlot. Update reads cNewModels[0] to [38] without checking length, so a shorter array
        /// throws.
        /// </summary>
        private NetDisplayModelSlot[] cModels = new NetDisplayModelSlot[39];
        /// <summary>
        /// One event-raising collection per attach point, 28 in all; a collection's position in
        /// this array is the NWN2_Attach value used when its items are attached.
        /// </summary>
        private TORMERENGenericCollectionWithEvents<AttachmentObjectMatrixTuple>[] aAttachments = new TORMERENGenericCollectionWithEvents<AttachmentObjectMatrixTuple>[28];
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public NetDisplayModel()
        {
            // Initialize
            _InitModelAttachments();

            // Each slot gets its own index as its enum value, so cModels[5] describes body piece
            // slot 5 and holds a reference back to this model.
            for (int i = 0; i < cModels.Length; ++i)
            {
                cModels[i] = new NetDisplayModelSlot(this, (NWN2_GameModelEnums.NWN2_BodyPieceSlot)i);
            }

            // Same pattern for skeletons: cSkeletons[i] is created for animatable slot i, so all
            // four entries exist once construction ends.
            for (int i = 0; i < cSkeletons.Length; ++i)
            {
                cSkeletons[i] = new NetDisplaySkeletonSlot(this, (NWN2_GameModelEnums.NWN2_AnimatableSlot)i);
            }
        }
        #endregion

        #region NetDisplayObject Methods
        /// <summary>
        /// Get the DisplayType for this object.
        /// </summary>
        /// <returns>The display type.</returns>
        public override NetDisplayType GetDisplayType()
        {
            return NetDisplayType.NETDISPLAY_TYPE_MODEL;
        }
        #endregion
        #region NetDisplayModel Members
        /// <summary>
        /// Runs first in the constructor. It creates all 28 collections, then subscribes
        /// OnAttachmentInserted and OnAttachmentRemoved to each one, so every collection reports to
        /// this model through the same two handlers.
        /// </summary>
        private void _InitModelAttachments()
        {
            // Initialize Attachments Collection
            for (int i = 0; i < aAttachments.Length; ++i)
            {
                aAttachments[i] = new TORMERENGenericCollectionWithEvents<AttachmentObjectMatrixTuple>();
            }

            // Initialize Collections
            foreach (TORMERENGenericCollectionWithEvents<AttachmentObjectMatrixTuple> cAttachment in aAttachments)
            {
                // Model - Inserted
                cAttachment.Inserted += 
                    new TORMERENGenericCollectionWithEvents<AttachmentObjectMatrixTuple>.ChangeHandler(OnAttachmentInserted);

                // Model - Removed
                cAttachment.Removed += 
                    new TORMERENGenericCollectionWithEvents<AttachmentObjectMatrixTuple>.ChangeHandler(OnAttachmentRemoved);
            }
        }

        /// <summary>
        /// One handler serves all 28 collections, so it finds the one that raised the event by
        /// reference comparison against aAttachments and uses that position as the attach type. An
        /// item inserted into Attachments[3] is attached with NWN2_Attach value 3, together with
        /// the item's object and matrix and this model as the target.
        /// </summary>
        private void OnAttachmentInserted(TORMERENGenericCollectionWithEvents<AttachmentObjectMatrixTuple> cCollection, 
                                          int iIndex, 
                                          AttachmentObjectMatrixTuple cItem)
        {
            // Initialize
            int iAttachmentType = 0;

            // Get the Attachment Type
            for (int i = 0; i < aAttachments.Length; ++i)
            {
                // Get the attachment
                TORMERENGenericCollectionWithEvents<AttachmentObjectMatrixTuple> cAttachment = aAttachments[i];

                // Check if this attachment is the same
                if (object.ReferenceEquals(cAttachment, cCollection) == true)
                {
                    // Declare Attachment
                    iAttachmentType = i;
                    // The loop stops at the first match; iAttachmentType keeps 0 if no collection
                    // matches.
                    break;
                }
            }

            // Notify the NetDisplayManager to attach the item
            NetDisplayManager.Instance.AttachObject(cItem.AttachmentObject, 
                                                    this, 
                                                    (ManagedElectron.NWN2_Attach)iAttachmentType, 
                                                    cItem.AttachmentMatrix);
        }

        private void OnAttachmentRemoved(TORMERENGenericCollectionWithEvents<AttachmentObjectMatrixTuple> cCollection,
                                         int iIndex,
                                         AttachmentObjectMatrixTuple cItem)
        {
            // Removal calls AttachObject with null where the insert handler passes this model,
            // along with the removed item's object and matrix and the collection's attach type.
            NetDisplayManager.Instance.AttachObject(cItem.AttachmentObject,
                                                    null,
                                                    (ManagedElectron.NWN2_Attach)Array.IndexOf(aAttachments, cCollection),
                                                    cItem.AttachmentMatrix);
        }

        /// <summary>
        /// Variant model attach. This routine attaches models for creature appearances.
        /// </summary>
        /// <param name="iSlot">The apperance creature part slot index.</param>
        /// <param name="sFilename">Name of the new model to assign to this part.</param>
        /// <param name="sPartName">The name of the part in the bic INSTANCE section.</param>
        /// <param name="eSlot">The slot on the havok skeleton to attach the part.</param>
        /// <param name="eType">Type of model part.</param>
        /// <param name="eAttach">Attach point on the model in which to attach the part.</param>
        public void ModifySlot(int iSlot,
                               string sFilename,
                               string sPartName,
                               NWN2_GameModelEnums.NWN2_AnimatableSlot eSlot,
                               NWN2_GameModelEnums.ModelPacketType eType,
                               ManagedElectron.NWN2_Attach eAttach)
        {
            // Modify Slot
            cModels[iSlot].Filename = sFilename;
            // iSlot must be 0 to 38, or the first array access throws IndexOutOfRangeException and
            // the manager is never called.
            cModels[iSlot].PartName = sPartName;
            cModels[iSlot].Animatable = eSlot;
            cModels[iSlot].ModelType = eType;
            // Marks the slot as placed at an attach point rather than a bone. Update reads this
            // flag to choose which ModifySlot overload reapplies the slot, and the bone-name
            // overload sets it to false.
            cModels[iSlot].UsingAttachmentPoint = true;
            cModels[iSlot].AttachmentPoint = eAttach;

            // Notify the NetDisplayManager to modify the part
            NetDisplayManager.Instance.AppearanceModel(this, iSlot, sFilename, sPartName, eType, eSlot, eAttach);
        }

        /// <summary>
        /// Variant model attach. This routine attaches models for creature appearances.
        /// </summary>
        /// <param name="iSlot">The apperance creature part slot index.</param>
        /// <param name="sFilename">Name of the new model to assign to this part.</param>
        /// <param name="sPartName">The name of the part in the bic INSTANCE section.</param>
        /// <param name="eSlot">The slot on the havok skeleton to attach the part.</param>
        /// <param name="eType">Type of model part.</param>
        /// <param name="sBoneName">Attach point on the model in which to attach the part. (skin name)</param>
        public void ModifySlot(int iSlot,
                               string sFilename,
                               string sPartName,
                               NWN2_GameModelEnums.NWN2_AnimatableSlot eSlot,
                               NWN2_GameModelEnums.ModelPacketType eType,
                               string sBoneName)
        {
            // Modify Slot
            cModels[iSlot].Filename = sFilename;
            cModels[iSlot].PartName = sPartName;
            cModels[iSlot].Animatable = eSlot;
            cModels[iSlot].ModelType = eType;
            cModels[iSlot].UsingAttachmentPoint = false;
            // Only this overload stores the bone name; the attach-point overload leaves
            // AttachBoneName as it was.
            cModels[iSlot].AttachBoneName = sBoneName;

            // Notify the NetDisplayManager to modify the part
            NetDisplayManager.Instance.AppearanceModel(this, iSlot, sFilename, sPartName, eType, eSlot, sBoneName);
        }

        /// <summary>
        /// Modify the variant skeleton.
        /// </summary>
        /// <param name="iSlot">The slot of the skeleton (NWN2_AnimatableSlot) to modify.</param>
        /// <param name="sSkeletonName">The new skeleton name to assign.</param>
        /// <param name="bOffsetOff">if set to <c>true</c> [b offset off].</param>
        /// <param name="sBaseAnimationName">Name of the s base animation.</param>
        /// <param name="ucVariant">The UC variant.</param>
        /// <param name="sBaseSkeletonName">Name of the s base skeleton.</param>
        /// <param name="sBaseCreatureName">Name of the s base creature.</param>
        public void ModifySkeleton(int iSlot,
                                   string sSkeletonName,
                                   bool bOffsetOff,
                                   string sBaseAnimationName,
                                   byte ucVariant,
                                   string sBaseSkeletonName,
                                   string sBaseCreatureName)
        {
            // Modify Slot
            cSkeletons[iSlot].SkeletonName = sSkeletonName;
            cSkeletons[iSlot].OffsetOff = bOffsetOff;
            // UseBaseAnims is derived rather than passed in. It is true only for a non-null,
            // non-empty base animation name, so null or string.Empty turns base animations off,
            // and the manager receives this derived value.
            cSkeletons[iSlot].UseBaseAnims = (sBaseAnimationName != null && sBaseAnimationName != string.Empty);
            cSkeletons[iSlot].BaseAnimationName = sBaseAnimationName;
            // Update's clearing branch passes 1 here, so an emptied skeleton keeps Variant 1, not
            // 0.
            cSkeletons[iSlot].Variant = ucVariant;
            cSkeletons[iSlot].BaseSkeletonName = sBaseSkeletonName;
            // All seven values are stored before AppearanceSkeleton is called, so GetSkeletonName
            // and GetBaseSkeletonName already return the new names by then.
            cSkeletons[iSlot].BaseCreatureName = sBaseCreatureName;

            // Notify the NetDisplayManager to modify the skeleton part
            NetDisplayManager.Instance.AppearanceSkeleton(this, 
                                                          iSlot, 
                                                          sSkeletonName, 
                                                          bOffsetOff, 
                                                          cSkeletons[iSlot].UseBaseAnims, 
                                                          sBaseAnimationName, 
                                                          ucVariant, 
                                                          sBaseSkeletonName, 
                                                          sBaseCreatureName);
        }

        /// <summary>
        /// Get ModelSlot Filename.
        /// </summary>
        /// <param name="iSlot">The slot.</param>
        /// <returns></returns>
        public string GetModelSlotFilename(int iSlot)
        {
            // Return
            return cModels[iSlot].Filename;
        }

        /// <summary>
        /// Get ModelSlot PartName.
        /// </summary>
        /// <param name="iSlot">The slot.</param>
        /// <returns></returns>
        public string GetModelSlotPartName(int iSlot)
        {
            // Return
            return cModels[iSlot].PartName;
        }

        /// <summary>
        /// Gets the name of the skeleton.
        /// </summary>
        /// <param name="eSlot">The slot.</param>
        /// <returns></returns>
        public string GetSkeletonName(NWN2_GameModelEnums.NWN2_AnimatableSlot eSlot)
        {
            // Return
            return cSkeletons[(int)eSlot].SkeletonName;
        }

        /// <summary>
        /// Gets the name of the base skeleton.
        /// </summary>
        /// <param name="eSlot">The slot.</param>
        /// <returns></returns>
        public string GetBaseSkeletonName(NWN2_GameModelEnums.NWN2_AnimatableSlot eSlot)
        {
            // Return
            return cSkeletons[(int)eSlot].BaseSkeletonName;
        }

        /// <summary>
        /// Update this Model from a cleaner data structure.
        /// </summary>
        /// <param name="cNewModels">The new aray of models.</param>
        /// <param name="cNewSkeletons">The new array of skeletons.</param>
        public void Update(NetDisplayModelSlot[] cNewModels, NetDisplaySkeletonSlot[] cNewSkeletons)
        {
            // Initialize
            bool bAllModelsMustChange = false;

            // Iterate through the skeletons
            for (int i = 0; i < 4; ++i)
            {
                // Check for fresh data
                if (cNewSkeletons[i] != null && cNewSkeletons[i].SkeletonName != null && 
                    cNewSkeletons[i].SkeletonName != string.Empty)
                {
                    // Check for the need for a change
                    if (cSkeletons[i] == null ||
                        string.Compare(cSkeletons[i].SkeletonName,          cNewSkeletons[i].SkeletonName,          true) != 0 ||
                        cSkeletons[i].OffsetOff != cNewSkeletons[i].OffsetOff ||
                        cSkeletons[i].UseBaseAnims != cNewSkeletons[i].UseBaseAnims ||
                        string.Compare(cSkeletons[i].BaseAnimationName,     cNewSkeletons[i].BaseAnimationName,     true) != 0 ||
                        cSkeletons[i].Variant != cNewSkeletons[i].Variant ||
                        string.Compare(cSkeletons[i].BaseSkeletonName,      cNewSkeletons[i].BaseSkeletonName,      true) != 0 ||
                        string.Compare(cSkeletons[i].BaseCreatureName,      cNewSkeletons[i].BaseCreatureName,      true) != 0
                        )
                    {
                        // Set the model
                        this.ModifySkeleton(i,
                                            cNewSkeletons[i].SkeletonName,
                                            cNewSkeletons[i].OffsetOff,
                                            cNewSkeletons[i].BaseAnimationName,
                                            cNewSkeletons[i].Variant,
                                            cNewSkeletons[i].BaseSkeletonName,
                                            cNewSkeletons[i].BaseCreatureName);

                        // Something changed
                        bAllModelsMustChange = true;
                    }
                }
                else if (cSkeletons[i].SkeletonName != string.Empty) // Check: there is something to remove
                {
                    // Set the model
                    this.ModifySkeleton(i,
                                        string.Empty,
                                        false,
                                        string.Empty,
                                        1,
                                        string.Empty,
                                        string.Empty);

                    // Something changed
                    bAllModelsMustChange = true;
                }
            }

            // Iterate through the models
            for (int i = 0; i < 39; ++i)
            {
                // Check for fresh data
                if (cNewModels[i] != null)
                {
                    // Check for the need for a change
                    if (bAllModelsMustChange == true ||
                        string.Compare(cModels[i].Filename,             cNewModels[i].Filename,             true) != 0 ||
                        string.Compare(cModels[i].PartName,             cNewModels[i].PartName,             true) != 0 ||
                        cModels[i].Animatable != cNewModels[i].Animatable ||
                        cModels[i].ModelType != cNewModels[i].ModelType ||
                        cModels[i].UsingAttachmentPoint != cNewModels[i].UsingAttachmentPoint ||
                        cModels[i].AttachmentPoint != cNewModels[i].AttachmentPoint ||
                        cModels[i].AttachBoneName != cNewModels[i].AttachBoneName)
                    {
                        // Check which
                        if (cNewModels[i].UsingAttachmentPoint == true)
                        {
                            // Reached when a new slot differs from the stored one, or when any
                            // skeleton changed earlier in Update. Update applies a new skeleton
                            // only if its name is non-empty and some field differs, and empties a
                            // stored named skeleton when the new entry is null or unnamed. String
                            // fields are compared ignoring case, except AttachBoneName, whose !=
                            // counts case. The new entry's UsingAttachmentPoint picks the
                            // overload: true reapplies through the attach-point version with
                            // AttachmentPoint.
                            this.ModifySlot(i, 
                                            cNewModels[i].Filename,
                                            cNewModels[i].PartName, 
                                            cNewModels[i].Animatable,
                                            cNewModels[i].ModelType,
                                            cNewModels[i].AttachmentPoint);
                        }
                        else
                        {
                            // Bone-name path: the slot is reapplied with AttachBoneName, and its
                            // UsingAttachmentPoint flag becomes false.
                            this.ModifySlot(i,
                                            cNewModels[i].Filename,
                                            cNewModels[i].PartName,
                                            cNewModels[i].Animatable,
                                            cNewModels[i].ModelType,
                                            cNewModels[i].AttachBoneName);
                        }
                    }
                }
                else if (cModels[i].Filename != string.Empty || bAllModelsMustChange) // Check: model to remove
                {
                    // A null new entry clears the slot with empty names and enum defaults, but
                    // only when the slot still has a filename or a skeleton changed. Clearing goes
                    // through the attach-point overload, so a cleared slot ends with
                    // UsingAttachmentPoint true. Example: skeleton 0 changes name,
                    // bAllModelsMustChange becomes true, and every null entry in cNewModels is
                    // cleared even if already empty.
                    this.ModifySlot(i,
                                    string.Empty,
                                    string.Empty,
                                    default(NWN2_GameModelEnums.NWN2_AnimatableSlot),
                                    default(NWN2_GameModelEnums.ModelPacketType),
                                    default(ManagedElectron.NWN2_Attach));
                }
            }
        }
        #endregion

        #region NetDisplayModel Properties
        /// <summary>
        /// Gets the models.
        /// </summary>
        /// <value>Array of models.</value>
        [Browsable(false)]
        public NetDisplayModelSlot[] Models
        {
            get
            {
                // Returns the internal array itself, not a copy; replacing an element through it
                // bypasses ModifySlot and its manager call.
                return cModels;
            }
        }
        #endregion

        #region NetDisplayModel Properties
        /// <summary>
        /// Animation stance.
        /// </summary>
        public ManagedElectron.NWN2_AnimationStance Stance
        {
            get
            {
                return eStance;
            }

            set
            {
                // Because of this equality check, assigning the current stance sends nothing. A
                // change is sent as a one-element NetDisplayObjectCollection wrapping this model.
                if (eStance != value)
                {
                    eStance = value;

                    // Notify the NetDisplayManager to update the animation stance
                    NetDisplayManager.Instance.SetAnimationStance(new NetDisplayObjectCollection(this), eStance);
                }
            }
        }

        /// <summary>
        /// Does this model get used as a walkmesh.
        /// </summary>
        [Browsable(false)]
        public bool AffectsWalkmesh
        {
            get
            {
                return bAffectsWalkmesh;
            }

            set
            {
                // Same guard as Stance: the manager hears only real changes, and the flag starts
                // false.
                if (bAffectsWalkmesh != value)
                {
                    bAffectsWalkmesh = value;

                    // Notify the NetDisplayManager to update the walkmesh setting
                    NetDisplayManager.Instance.SetAffectsWalkmesh(this, bAffectsWalkmesh);
                }
            }            
        }
        #endregion

        #region NetDisplayModel Variables
        /// <summary>
        /// Gets the attachments.
        /// </summary>
        /// <value>The attachments.</value>
        [Browsable(false)]
        public TORMERENGenericCollectionWithEvents<AttachmentObjectMatrixTuple>[] Attachments
        {
            get
            {
                // Returns the live array of 28 collections. Inserting into or removing from one
                // raises the events wired in _InitModelAttachments, which is how attachments reach
                // the manager.
                return aAttachments;
            }
        }
        #endregion
    }

    /// <summary>
    /// Stucture for Attaching this object to another object.
    /// </summary>
    public struct AttachmentObjectMatrixTuple
    {
        /// <summary>
        /// The object to attach
        /// </summary>
        public NetDisplayObject AttachmentObject;
        /// <summary>
        /// <c>The</c> matrix to attach with.
        /// </summary>
        public DaltaVex.TORMERENMath.RHMatrix AttachmentMatrix;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cObject">The AttachmentObject.</param>
        /// <param name="cMatrix">The AttachmentMatrix.</param>
        public AttachmentObjectMatrixTuple(NetDisplayObject cObject, DaltaVex.TORMERENMath.RHMatrix cMatrix)
        {
            // Initialize
            AttachmentObject = cObject;
            // A struct, so the tuple and the RHMatrix inside it are copied whenever passed or
            // stored; the attachment object itself is shared by reference.
            AttachmentMatrix = cMatrix;
        }
    }
}
