/*
 * Describes a special-effect event that shows a model from an MDB definition file, optionally
 * bound to a skeleton, tinted with three colours, animated, and optionally carrying a further SEF
 * group played on it. Activate calls Deactivate first, then builds the display model and registers
 * it in the scene, the display manager and this event's NetDisplayObjects list. It then starts the
 * animation over that list, queues the extra SEF group, and attaches the model to the first
 * object. Deactivate undoes those registrations. State is kept through binary serialization
 * (skeleton, extra SEF, animation) and through XML (those plus tints and looping).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Runtime.Serialization;

using ManagedElectron;
using Microsoft.DirectX;

using DaltaVex.IO;
using DaltaVex.Utils;
using DaltaVex.TORMERENMath;
using DaltaVex.NetDisplay;
using DaltaVex.IO.MDB;

namespace DaltaVex.Effects
{
	[Serializable]
	public class SEFModel : SEFEvent, ISerializable
	{
		public SEFModel()
		{
		}

		/// <summary>
		/// Restores the binary-serialized fields after the base state. The extra SEF is read under
		/// the key "m_cSEFToPlayOnAnimatedModel", not its field name, and this key must match the
		/// one GetObjectData writes.
		/// </summary>
		public SEFModel(SerializationInfo cInfo, StreamingContext cContext)
			: base(cInfo, cContext)
		{
			m_cSkeletonFile						= cInfo.GetValue("m_cSkeletonFile", typeof(IResourceEntry)) as IResourceEntry;
			m_cSEFToPlayOnModel					= cInfo.GetValue("m_cSEFToPlayOnAnimatedModel", typeof(IResourceEntry)) as IResourceEntry;
			m_eAnimationToPlay					= (NWN2_AnimType)cInfo.GetValue("m_eAnimationToPlay", typeof(NWN2_AnimType));
		}

		/// <summary>
		/// Writes the base state first, then three fields under the same keys the deserialization
		/// constructor reads back; renaming a key on one side only stops saved data from loading.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue( "m_cSkeletonFile",					m_cSkeletonFile );
			info.AddValue( "m_cSEFToPlayOnAnimatedModel",		m_cSEFToPlayOnModel );
			info.AddValue( "m_eAnimationToPlay",				m_eAnimationToPlay );
		}

		private IResourceEntry			m_cSkeletonFile;
		private IResourceEntry			m_cSEFToPlayOnModel;
		private NWN2_AnimType			m_eAnimationToPlay;
		private bool					m_bLooping;

		/// <summary>
		/// Created with the object, so TintSet is non-null unless replaced through the setter;
		/// XmlUnserialize writes the three colours into this instance in place.
		/// </summary>
		private TORMERENTintSet				m_cTintSet							= new TORMERENTintSet();

		/// <summary>
		/// Marked NonSerialized, so binary serialization leaves it out and a deserialized instance
		/// holds null here until Activate runs.
		/// </summary>
		[NonSerialized]private NetDisplayModel		m_cNetDisplayModel;

		#region Properties

		public override NWN2_GameModelEnums.NWN2_SpecialEffectType EffectType
		{
			get { return NWN2_GameModelEnums.NWN2_SpecialEffectType.Animation; }
		}

		[ResourceEntryAttribute("MDB")]
		public override IResourceEntry DefinitionFile
		{
			get { return m_cDefinitionFile; }
			set { m_cDefinitionFile = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public override ushort ResourceType
		{
			get { return BWResourceTypes.GetResourceType( "asf" ); }
		}

		/// <summary>
		/// Returns the type of skeleton to use for the animation.
		/// </summary>
		[ResourceEntryAttribute("GR2")]
		public IResourceEntry SkeletonFile
		{
			get { return m_cSkeletonFile; }
			set { m_cSkeletonFile = value; }
		}

		/// <summary>
		/// Returns the SEF file to play on the animated model
		/// </summary>
		[ResourceEntryAttribute("SEF")]
		public IResourceEntry SEFToPlayOnModel
		{
			get { return m_cSEFToPlayOnModel; }
			set { m_cSEFToPlayOnModel = value; }
		}

		/// <summary>
		/// Returns the type of animation to perform.
		/// </summary>
		public NWN2_AnimType AnimationToPlay
		{
			get { return m_eAnimationToPlay; }
			set { m_eAnimationToPlay = value; }
		}

		/// <summary>
		/// Returns the looping status.
		/// </summary>
		public bool Looping
		{
			get { return m_bLooping; }
			set { m_bLooping = value; }
		}

		/// <summary>
		/// Returns the TORMERENTintSet to be used on the creature.
		/// </summary>
		public TORMERENTintSet TintSet
		{
			get { return m_cTintSet; }
			set { m_cTintSet = value; }
		}
		#endregion

		#region Activation

		/// <summary>
		/// Deactivate runs first, so repeated calls replace the earlier models instead of adding
		/// more. With a null or missing definition file nothing is shown. The finished model is
		/// attached to cFirstObject at cFirstAttach, offset by this event's Position.
		/// </summary>
		public override void Activate( NetDisplayScene cScene, NetDisplayObject cFirstObject, NetDisplayObject cSecondObject, NWN2_Attach cFirstAttach, NWN2_Attach cSecondAttach )
		{
			Deactivate();

			if( DefinitionFile == null || DefinitionFile is MissingResourceEntry )
				return;

			// Order matters: _PlayAnimation and _PlaySEF both read NetDisplayObjects, which
			// _ActivateModels fills.
			_ActivateModels( cScene, cFirstObject, cSecondObject, cFirstAttach, cSecondAttach );
			_PlayAnimation();
			_PlaySEF();

			//	Attach to the EIG object.
			NetDisplayManager.Instance.AttachObject( m_cNetDisplayModel, cFirstObject, cFirstAttach, RHMatrix.Translation( this.Position ) );
		}

		/// <summary>
		/// Gives the new model the manager's next object ID and adds it to the scene and to the
		/// global manager, each under that collection's lock. It then fills skeleton and model
		/// slots from the skeleton file and the MDB, hands them to the model, and tints every
		/// body-piece slot.
		/// </summary>
		private void _ActivateModels( NetDisplayScene cScene, NetDisplayObject cFirstObject, NetDisplayObject cSecondObject, NWN2_Attach cFirstAttach, NWN2_Attach cSecondAttach )
		{
			//	Create a model from the MDB.
			this.m_cNetDisplayModel = new NetDisplayModel();
			this.m_cNetDisplayModel.ID = NetDisplayManager.Instance.NextObjectID;

			//	Add the object to the proper collections
			lock (cScene.Objects.SyncRoot)
			{
				cScene.Objects.Add(m_cNetDisplayModel);
			}
			lock (NetDisplayManager.Instance.Objects.SyncRoot)
			{
				NetDisplayManager.Instance.Objects.Add(m_cNetDisplayModel);
			}

			//	Get the world position of the effect.
			Vector3 vWorldPosition = this.Position + this.ParentPosition;
			{
				NetDisplayObject cOwner = cFirstObject as NetDisplayObject;
				if (cOwner != null)
				{
					vWorldPosition += cOwner.Position;
				}
			}

			// Four skeleton slots and 39 model slots; an entry left null means nothing goes in
			// that slot, and the tint loop below walks the same 39 indices.
			NetDisplaySkeletonSlot[]		aSkeletonSlots			= new NetDisplaySkeletonSlot[ 4 ];
			NetDisplayModelSlot[]			aModelSlots				= new NetDisplayModelSlot[ 39 ];

			if ( this.SkeletonFile != null && !(this.SkeletonFile is MissingResourceEntry) )
			{
				// Only slot 0 is filled, and only when a skeleton file is set and not missing.
				aSkeletonSlots[ 0 ] = new NetDisplaySkeletonSlot( SkeletonFile.ResRef.Value, false, string.Empty, (byte)1, string.Empty, string.Empty );
			}

			// The MDB is opened with minimal load flags just to read its packets, and is disposed
			// at the end of the block. A packet fills the model slot at its own packet index when
			// it is a named packet, is not CHMD, and its name gives LOD 0 or lower. Example: a
			// named LOD 0 packet at index 0 and a CHMD packet at index 1 leave slot 0 filled and
			// slot 1 null.
			using (MDBFile cMDB = new MDBFile( this.DefinitionFile.ResRef, MDBFileLoadFlags.Minimal ))
			{
				if ( cMDB.Packets.Count > 0 )
				{
					for (int i = 0; i < cMDB.Packets.Count; i++)
					{
						NWN2_GameModelEnums.ModelPacketType ePacketType	= MDBUtils.GetPacketTypeForFourCC( cMDB.Packets[i].PacketType );
						if ( ePacketType != NWN2_GameModelEnums.ModelPacketType.CHMD && cMDB.Packets[i] is MDBNamedPacket )
						{
							MDBNamedPacket	cPacket					= cMDB.Packets[i] as MDBNamedPacket;
							if ( MDBUtils.GetLODForPacketName( cPacket.Name ) <= 0 )
							{
								aModelSlots[ i ]					= new NetDisplayModelSlot( this.DefinitionFile.ResRef.Value, cPacket.Name, NWN2_GameModelEnums.NWN2_AnimatableSlot.UNKNOWN, ePacketType, default(NWN2_Attach) );
							}
						}
					}
				}
			}

			// Deactivate later walks this list to unregister the model, so it must be added here.
			lock( this.NetDisplayObjects.SyncRoot )
			{
				this.NetDisplayObjects.Add( this.m_cNetDisplayModel );
			}

			//	Set up the model slots.
			this.m_cNetDisplayModel.Update( aModelSlots, aSkeletonSlots );
			
			// Applies the same tint set to body-piece slot values 0 to 38, cast from the loop
			// index.
			for ( int i = 0; i < 39; i++ )
			{
				NetDisplayManager.Instance.AppearanceTint( this.m_cNetDisplayModel, (NWN2_GameModelEnums.NWN2_BodyPieceSlot)i, this.TintSet );
			}
		}

		/// <summary>
		/// Collects every NetDisplayModel in NetDisplayObjects into a fresh collection, sets their
		/// stance, then plays AnimationToPlay with blend and play flags, looping as Looping says.
		/// With no models, the manager is not called.
		/// </summary>
		private void _PlayAnimation()
		{
			NetDisplayObjectCollection	cNetObjectCollection		= new NetDisplayObjectCollection();
			
			foreach (NetDisplayObject cCurrent in this.NetDisplayObjects)
			{
				NetDisplayModel cObject = cCurrent as NetDisplayModel;
				if (cObject != null)
				{
					cNetObjectCollection.Add( cCurrent );
				}
			}

			if ( cNetObjectCollection.Count > 0 )
			{
				NetDisplayManager.Instance.SetAnimationStance( cNetObjectCollection, NWN2_AnimationStance.CEP );

				NetDisplayManager.Instance.AnimateObjects(	cNetObjectCollection, 
															(int)this.AnimationToPlay, 
															this.Looping,
															NWN2_AnimPlaybackFlags.Blend | NWN2_AnimPlaybackFlags.Play );
			}
		}

		/// <summary>
		/// Loads a group from the SEF resource's stream and makes the first display object its
		/// FirstObject. It then stores the group as the parent's child group and adds it to the
		/// manager's group list under that list's lock. A null or missing SEF does nothing.
		/// </summary>
		private void _PlaySEF()
		{
			//	Play the SEF 
			if ( this.SEFToPlayOnModel == null || this.SEFToPlayOnModel is MissingResourceEntry )
			{
				return;
			}

			SEFGroup cGroup			= new SEFGroup();
			try
			{
				cGroup.XmlUnserialize( this.SEFToPlayOnModel.GetStream(false) );
			}
			finally
			{
				//	Release the SEF file, whether or not it could be read
				this.SEFToPlayOnModel.Release();
			}

			if ( NetDisplayObjects.Count > 0 )
				cGroup.FirstObject		= NetDisplayObjects[0];

			lock ( this.Parent.Manager.GetGroups().SyncRoot )
			{
				this.Parent.m_cChildGroup	= cGroup;
				this.Parent.Manager.GetGroups().Add( cGroup );
			}
		}
		#endregion

		#region Deactivation
		/// <summary>
		/// Removes each model from its own scene and from the global manager, each under the owning
		/// collection's lock. Entries that are null or have no scene are skipped, but the final
		/// Clear still drops them, so a later Activate starts from an empty list.
		/// </summary>
		public override void Deactivate()
		{
			foreach ( NetDisplayModel cModel in NetDisplayObjects )
			{
				if ( cModel == null || cModel.Scene == null )
					continue;

				lock( cModel.Scene.Objects.SyncRoot )
					cModel.Scene.Objects.Remove( cModel );

				lock( NetDisplayManager.Instance.Objects.SyncRoot )
					NetDisplayManager.Instance.Objects.Remove( cModel );
			}

			NetDisplayObjects.Clear();
		}
		#endregion

		#region XML Functions
		/// <summary>
		/// Writes the base fields first, then this event's own. Resource entries go through
		/// ResourceEntry.SafeResRef, and looping is stored as 1 or 0. Element names must match
		/// those XmlUnserialize reads.
		/// </summary>
		public override void XmlSerialize(XmlDocument cDocument, XmlNode cParent)
		{
			base.XmlSerialize(cDocument, cParent);

			XmlUtils.WriteValue( cDocument, cParent, "skeleton", ResourceEntry.SafeResRef( this.SkeletonFile ) );
			XmlUtils.WriteValue( cDocument, cParent, "sef_to_play_on_animated_model", ResourceEntry.SafeResRef( this.SEFToPlayOnModel ) );
			XmlUtils.WriteValue( cDocument, cParent, "animation_to_play", (int)m_eAnimationToPlay );
			XmlUtils.WriteColor( cDocument, cParent, "tint_1", m_cTintSet.Color1 );
			XmlUtils.WriteColor( cDocument, cParent, "tint_2", m_cTintSet.Color2 );
			XmlUtils.WriteColor( cDocument, cParent, "tint_3", m_cTintSet.Color3 );
			XmlUtils.WriteValue( cDocument, cParent, "looping", ( this.Looping ? 1 : 0 ) );
		}

		/// <summary>
		/// Looks up the skeleton and extra SEF by resref as gr2 and sef resources. Each absent tint
		/// element sets that colour to white, so a file without tints loads all-white ones. An
		/// absent looping element leaves Looping as it was.
		/// </summary>
		public override void XmlUnserialize(XmlDocument cDocument, XmlNode cParent)
		{
			base.XmlUnserialize(cDocument, cParent);

			TORMERENXmlReader cXmlReader									= new TORMERENXmlReader( cDocument, cParent );

			this.SkeletonFile										= ResourceManager.Instance.GetEntry( new TORMERENResRef( cXmlReader.ReadString( "skeleton" ) ), BWResourceTypes.GetResourceType( "gr2" ) );
			this.SEFToPlayOnModel									= ResourceManager.Instance.GetEntry( new TORMERENResRef( cXmlReader.ReadString( "sef_to_play_on_animated_model" ) ), BWResourceTypes.GetResourceType( "sef" ) );
			this.AnimationToPlay									= (NWN2_AnimType)cXmlReader.ReadInt( "animation_to_play" );
			if ( cXmlReader.Exists( "tint_1" ) )
			{
				this.TintSet.Color1									= cXmlReader.ReadColor( "tint_1" );
			}
			else
				this.TintSet.Color1									= Color.White;
			if ( cXmlReader.Exists( "tint_2" ) )
			{
				this.TintSet.Color2									= cXmlReader.ReadColor( "tint_2" );
			}
			else
				this.TintSet.Color2									= Color.White;
			if ( cXmlReader.Exists( "tint_3" ) )
			{
				this.TintSet.Color3									= cXmlReader.ReadColor( "tint_3" );
			}
			else
				this.TintSet.Color3									= Color.White;

			if ( cXmlReader.Exists( "looping" ) )
			{
				this.Looping										= cXmlReader.ReadInt( "looping" ) != 0 ? true : false;
			}
		}
		#endregion
	}
}
