/*
 * Creates a lightning display object when a sequence event activates, and removes it when the
 * event deactivates. Activate reads the definition resource and gives the object a new ID. It then
 * adds the object to the scene, the display manager and the event's own object list, each under
 * that collection's SyncRoot lock, places it, and may stretch it between two attach points.
 * Deactivate removes the object from its scene and from the manager, then drops the reference.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Demeanor;
using ManagedElectron;
using NWN2_GameModelEnums;
using DaltaVex.IO;
using DaltaVex.NetDisplay;
using DaltaVex.Utils;

namespace DaltaVex.Effects
{
	[Serializable]
	public class SEFLightning : SEFEvent
	{
		/// <summary>
		/// Not serialized, so a deserialized event has no lightning until Activate runs; null means
		/// there is nothing to remove.
		/// </summary>
		[NonSerialized]
		private NetDisplayLightning m_cLightning;
		public SEFLightning()
		{
		}

		public SEFLightning(SerializationInfo cInfo, StreamingContext cContext)
			: base(cInfo, cContext)
		{
		}

		public override void Activate(NetDisplayScene cScene, NetDisplayObject cFirstObject, NetDisplayObject cSecondObject, NWN2_Attach cFirstAttach, NWN2_Attach cSecondAttach)
		{
			// Removes any lightning from an earlier activation before a new one is built.
			Deactivate();
			// With no definition, or a missing-resource entry, nothing is created or registered.
			if (DefinitionFile == null || DefinitionFile is MissingResourceEntry)
			{
				return;
			}
			Stream stream = DefinitionFile.GetStream(false);
			this.m_cLightning = new NetDisplayLightning();
			this.m_cLightning.ID = NetDisplayManager.Instance.NextObjectID;
			try
			{
				this.m_cLightning.XmlUnserialize(stream);
			}
			finally
			{
				// The resource is released once XmlUnserialize has read the whole stream, or failed.
				DefinitionFile.Release();
			}
			// Shared collections are changed only while their SyncRoot is held.
			lock (cScene.Objects.SyncRoot)
				cScene.Objects.Add(this.m_cLightning);
			lock (NetDisplayManager.Instance.Objects.SyncRoot)
				NetDisplayManager.Instance.Objects.Add(this.m_cLightning);

			// The event offset is added to the parent position, so offset (0,0,2) with parent
			// (10,5,0) gives (10,5,2).
			this.m_cLightning.Position = Position + ParentPosition;
			NetDisplayManager.Instance.MoveObjects(new NetDisplayObjectCollection(this.m_cLightning), ChangeType.Absolute, false, this.m_cLightning.Position);
			this.m_cLightning.RefreshStateToRenderer();
			lock (NetDisplayObjects.SyncRoot)
				NetDisplayObjects.Add(this.m_cLightning);
			// A null object or a zero attach point on either side skips stretching, and the
			// lightning stays at its computed position.
			if (cFirstObject != null && cSecondObject != null && cFirstAttach != 0 && cSecondAttach != 0)
			{
				NetDisplayManager.Instance.AttachPointToPoint(this.m_cLightning, cFirstObject, cSecondObject, cFirstAttach, cSecondAttach);
			}
		}

		public override void Deactivate()
		{
			if (this.m_cLightning != null)
			{
				// An object with no scene is still removed from the manager below.
				if (this.m_cLightning.Scene != null)
				{
					lock (this.m_cLightning.Scene.Objects.SyncRoot)
						this.m_cLightning.Scene.Objects.Remove(this.m_cLightning);
				}
				lock (NetDisplayManager.Instance.Objects.SyncRoot)
					NetDisplayManager.Instance.Objects.Remove(this.m_cLightning);
				// Clearing the field makes a repeated Deactivate skip both removals.
				this.m_cLightning = null;
			}
			// The event's list is cleared even when no lightning was created.
			NetDisplayObjects.Clear();
		}

		public override void XmlSerialize(XmlDocument cDocument, XmlNode cParent)
		{
			base.XmlSerialize(cDocument, cParent);
		}

		public override void XmlUnserialize(XmlDocument cDocument, XmlNode cParent)
		{
			base.XmlUnserialize(cDocument, cParent);
		}

		[ResourceEntry("LFX")]
		public override IResourceEntry DefinitionFile
		{
			get
			{
				return this.m_cDefinitionFile;
			}
			set
			{
				this.m_cDefinitionFile = value;
			}
		}

		public override NWN2_SpecialEffectType EffectType
		{
			get
			{
				return (NWN2_SpecialEffectType)3;
			}
		}

		/// <summary>
		/// Hidden from property browsing.
		/// </summary>
		[Browsable(false)]
		public override ushort ResourceType
		{
			get
			{
				return BWResourceTypes.GetResourceType(StringEncryptor.ᐁ("ᒵᒯᓁ"));
			}
		}
	}
}
