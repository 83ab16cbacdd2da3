/*
 * Loads a beam effect from its definition resource when the event is activated, then registers the
 * beam in the given scene and in the display manager's global object list. It places the beam at
 * the event position plus the parent position, and stretches it between points on two objects when
 * all four attachment arguments are usable. Deactivate removes those registrations and clears the
 * event's display-object list. The beam reference lives in a non-serialized field, so
 * serialization does not carry it.
 */
using System;
using System.IO;
using System.Xml;
using System.ComponentModel;
using System.Runtime.Serialization;
using Microsoft.DirectX;
using ManagedElectron;
using DaltaVex.IO;
using DaltaVex.Utils;
using DaltaVex.NetDisplay;

namespace DaltaVex.Effects
{
	/// <summary>
	/// Definition file (.bfx)
	/// </summary>
	[Serializable]
	public class SEFBeam : SEFEvent
	{
		// Fields
		[NonSerialized]
		private NetDisplayBeam		m_cDisplayBeam	= null;


		// Properties
		/// <example>M_Love.bfx</example>
		[ResourceEntry("BFX")]
		public override IResourceEntry DefinitionFile
		{
			get { return m_cDefinitionFile; }
			set { m_cDefinitionFile = value; }
		}
		
		/// <value>NWN2_GameModelEnums.NWN2_SpecialEffectType.NWN2_SET_Beam</value>
		public override NWN2_GameModelEnums.NWN2_SpecialEffectType EffectType
		{
			get { return NWN2_GameModelEnums.NWN2_SpecialEffectType.NWN2_SET_Beam; }
		}

		
		/// <value>BWResourceTypes.GetResourceType("bfx")</value>
		[Browsable(false)]
		public override ushort ResourceType
		{
			get { return BWResourceTypes.GetResourceType(Demeanor.StringEncryptor.ᐁ("ᒫᒯᓁ")); }
		}
		

		// Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public SEFBeam() : base()
		{
		}

		
		/// <summary>
		/// Constructor
		/// </summary>
		public SEFBeam(SerializationInfo cInfo, StreamingContext cContext)
			: base(cInfo, cContext)
		{
		}
	
		
		// Member methods
		/// <summary>
		/// Activate event.
		/// </summary>
		public override void Activate(NetDisplayScene cScene, NetDisplayObject cFirstObject, NetDisplayObject cSecondObject, NWN2_Attach cFirstAttach, NWN2_Attach cSecondAttach)
		{
			// Removes any beam from an earlier activation before a new one is built.
			Deactivate();
			// Without a usable definition resource the event returns early and creates no beam, so
			// a later Deactivate has no beam to remove.
			if (DefinitionFile == null || DefinitionFile is DaltaVex.IO.MissingResourceEntry)
				return;
			Stream stream = DefinitionFile.GetStream(false);
			m_cDisplayBeam = new NetDisplayBeam();
			m_cDisplayBeam.ID = NetDisplayManager.Instance.NextObjectID;
			try
			{
				m_cDisplayBeam.XmlUnserialize(stream);
			}
			finally
			{
				// The resource is released after the beam has read its definition from the
				// stream, or failed to.
				DefinitionFile.Release();
			}

			// Each shared collection is changed under a lock on its SyncRoot, so other code
			// locking the same root never sees a half-finished update.
			lock (cScene.Objects.SyncRoot)
			{
				cScene.Objects.Add(m_cDisplayBeam);
			}
			lock (NetDisplayManager.Instance.Objects.SyncRoot)
			{
				NetDisplayManager.Instance.Objects.Add(m_cDisplayBeam);
			}
			
			// World position is the event offset plus the parent position; for example, (1,0,0)
			// plus (10,5,0) gives (11,5,0).
			m_cDisplayBeam.Position = this.Position + this.ParentPosition;
			NetDisplayManager.Instance.MoveObjects(new NetDisplayObjectCollection(m_cDisplayBeam), ChangeType.Absolute, false, m_cDisplayBeam.Position);
			m_cDisplayBeam.RefreshStateToRenderer();
			lock (this.NetDisplayObjects.SyncRoot)
			{
				NetDisplayObjects.Add(m_cDisplayBeam);
			}

			// beam is to attach between two objects.
			if (cFirstObject != null && cSecondObject != null && cFirstAttach != NWN2_Attach.NWN2_Attach_Invalid && cSecondAttach != NWN2_Attach.NWN2_Attach_Invalid)
			{
				// Runs only when both objects are non-null and neither attachment is invalid;
				// otherwise the beam stays at its computed position.
				NetDisplayManager.Instance.AttachPointToPoint(m_cDisplayBeam, cFirstObject, cSecondObject, cFirstAttach, cSecondAttach);
			}
		}


		/// <summary>
		/// Deactivate event.
		/// </summary>
		public override void Deactivate()
		{	
			if (m_cDisplayBeam != null)
			{	
				// Removal uses the beam's own Scene reference rather than the scene passed to
				// Activate.
				if (m_cDisplayBeam.Scene != null)
				{
					lock (m_cDisplayBeam.Scene.Objects.SyncRoot)
					{
						m_cDisplayBeam.Scene.Objects.Remove(m_cDisplayBeam);
					}
				}
				lock (NetDisplayManager.Instance.Objects.SyncRoot)
				{
					NetDisplayManager.Instance.Objects.Remove(m_cDisplayBeam);
				}
				// Clearing the field makes a repeated Deactivate skip removal and only clear the
				// list.
				m_cDisplayBeam = null;
			}
			NetDisplayObjects.Clear();
		}


		/// <summary>
		/// Serialize to Xml
		/// </summary>
		/// <param name="cDocument">XmlDocument</param>
		/// <param name="cParent">XmlNode parent</param>
		public override void XmlSerialize(XmlDocument cDocument, XmlNode cParent)
		{
			// The beam adds no XML data of its own, so serialization and deserialization both
			// defer to the base event.
			base.XmlSerialize(cDocument, cParent);
		}

		
		/// <summary>
		/// Delegate function called to deserialize from Xml.
		/// </summary>
		/// <param name="cDocument">XmlDocument</param>
		/// <param name="cParent">XmlNode parent</param>
		public override void XmlUnserialize(XmlDocument cDocument, XmlNode cParent)
		{	
			base.XmlUnserialize(cDocument, cParent);
		}
	}
}
