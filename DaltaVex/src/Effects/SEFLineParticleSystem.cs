/*
 * Builds a line particle effect from a definition resource when activated, adds it to the given
 * scene, to the display manager's object list and to the event's own object list, then attaches it
 * to one of the two objects at an offset of Position. Deactivate removes it from the scene and the
 * manager and clears the event's list. Activate calls Deactivate first, so activating again
 * replaces the effect instead of adding a second one. XML saving and loading are left to the base
 * event, and the definition file and resource type are both of the IFX kind.
 */
using System;
using System.Collections.Generic;
using NetDisplayLib = DaltaVex.NetDisplay;
using DaltaVex.Utils;
using DaltaVex.TORMERENMath;

using System.ComponentModel;

namespace DaltaVex.Effects
{
	[Serializable()]
		public class SEFLineParticleSystem : SEFEvent
	{
		/// <summary>
		/// The displayed effect exists only between Activate and Deactivate and is not serialized,
		/// so a deserialized event holds null until it is activated again.
		/// </summary>
		[NonSerialized()]
		private NetDisplayLib.NetDisplayLineParticleSystem m_cLineSystem = null;

		//**********************************************************************
		//	SEFLineParticleSystem
		//**********************************************************************
		public SEFLineParticleSystem()
			: base()
		{
		}

		//**********************************************************************
		//	SEFLineParticleSystem
		//**********************************************************************
		public SEFLineParticleSystem(System.Runtime.Serialization.SerializationInfo cInfo, System.Runtime.Serialization.StreamingContext cContext)
			: base(cInfo, cContext)
		{
		}

		//**********************************************************************
		//	Activate
		//**********************************************************************
		public override void Activate(NetDisplayLib.NetDisplayScene cScene,
									  NetDisplayLib.NetDisplayObject cFirstObject,
									  NetDisplayLib.NetDisplayObject cSecondObject,
									  ManagedElectron.NWN2_Attach cFirstAttach,
									  ManagedElectron.NWN2_Attach cSecondAttach)
		{
			// Removes any effect from an earlier activation before a new one is built.
			Deactivate();
			// With no definition, or an entry for a missing resource, nothing is shown; the
			// earlier Deactivate has already left the event with no effect.
			if (DefinitionFile == null ||
				DefinitionFile is IO.MissingResourceEntry)
				return;

			try
			{
				// Groups the scene and manager changes below in one transaction; the finally block
				// ends it even if loading the definition throws.
				DaltaVex.NetDisplay.NetDisplayManager.Instance.BeginTransaction();

				System.IO.Stream cDefinition = DefinitionFile.GetStream(false);

				m_cLineSystem = new NetDisplayLib.NetDisplayLineParticleSystem();
				// The effect takes a new ID from the manager before its definition is loaded and
				// before it is added to any list.
				m_cLineSystem.ID = DaltaVex.NetDisplay.NetDisplayManager.Instance.NextObjectID;
				try
				{
					m_cLineSystem.XmlUnserialize(cDefinition);
				}
				finally
				{
					DefinitionFile.Release();
				}

				lock (cScene.Objects.SyncRoot)
				{
					cScene.Objects.Add(m_cLineSystem);
				}

				lock (DaltaVex.NetDisplay.NetDisplayManager.Instance.Objects.SyncRoot)
				{
					DaltaVex.NetDisplay.NetDisplayManager.Instance.Objects.Add(m_cLineSystem);
				}

				NetDisplayLib.NetDisplayObject cParent = cFirstObject;
				ManagedElectron.NWN2_Attach cParentAttach = cFirstAttach;
				// Example: first attach CreatureBasePoint and second attach anything else makes
				// the second object the parent, with its attach point; in every other case the
				// first object stays the parent.
				if (cFirstAttach == ManagedElectron.NWN2_Attach.CreatureBasePoint && cSecondAttach != ManagedElectron.NWN2_Attach.CreatureBasePoint)
				{
					cParent = cSecondObject;
					cParentAttach = cSecondAttach;
				}

				// Keeping the effect in the event's own list lets Deactivate clear it later.
				lock (NetDisplayObjects.SyncRoot)
				{
					NetDisplayObjects.Add(m_cLineSystem);
				}

				m_cLineSystem.RefreshStateToRenderer();

                // The translation by Position places the effect at that offset from the chosen
                // attach point.
                DaltaVex.NetDisplay.NetDisplayManager.Instance.AttachObject(m_cLineSystem, cParent, cParentAttach, DaltaVex.TORMERENMath.RHMatrix.Translation(Position));
            }
			finally
			{
				DaltaVex.NetDisplay.NetDisplayManager.Instance.EndTransaction();
			}
		}

		//**********************************************************************
		//	Deactivate
		//**********************************************************************
		public override void Deactivate()
		{
			if (m_cLineSystem != null)
			{
				// The effect is removed from a scene only if it still belongs to one.
				if (m_cLineSystem.Scene != null)
				{
					lock (m_cLineSystem.Scene.Objects.SyncRoot)
					{
						m_cLineSystem.Scene.Objects.Remove(m_cLineSystem);
					}
				}

				lock (DaltaVex.NetDisplay.NetDisplayManager.Instance.Objects.SyncRoot)
				{
					DaltaVex.NetDisplay.NetDisplayManager.Instance.Objects.Remove(m_cLineSystem);
				}
				m_cLineSystem = null;
			}

			// Runs even when no effect was active, so the event's list is always empty afterwards.
			NetDisplayObjects.Clear();
		}

		//**********************************************************************
		//	XmlSerialize
		//**********************************************************************
		public override void XmlSerialize(System.Xml.XmlDocument cDocument, System.Xml.XmlNode cParent)
		{
			// Adds no fields of its own; every saved setting comes from the base event.
			base.XmlSerialize(cDocument, cParent);
		}

		//**********************************************************************
		//	XmlUnserialize
		//**********************************************************************
		public override void XmlUnserialize(System.Xml.XmlDocument cDocument, System.Xml.XmlNode cParent)
		{
			base.XmlUnserialize(cDocument, cParent);
		}

		//**********************************************************************
		//	EffectType
		//**********************************************************************
		[System.ComponentModel.Browsable(false)]
			public override NWN2_GameModelEnums.NWN2_SpecialEffectType EffectType
		{
			get
			{
				return NWN2_GameModelEnums.NWN2_SpecialEffectType.LINEPARTICLESYSTEM;
			}
		}

		//**********************************************************************
		//	DefinitionFile
		//**********************************************************************
		[ResourceEntry("IFX")]
			public override IO.IResourceEntry DefinitionFile
		{
			get
			{
				return m_cDefinitionFile;
			}
			set
			{
				m_cDefinitionFile = value;
			}
		}


		//**********************************************************************
		//	ResourceType
		//**********************************************************************
		[Browsable(false)]
			public override ushort ResourceType
		{
			get
			{
				return BWResourceTypes.GetResourceType("IFX");
			}
		}
	}
}
