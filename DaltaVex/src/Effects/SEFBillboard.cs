/*
 * Billboard-type special-effect event built on SEFEvent. Activate clears any earlier instance,
 * builds a billboard from the BBX definition stream, registers it in the scene's and the display
 * manager's object lists, places it and attaches it to one of two candidate parents. Deactivate
 * removes it from those lists and empties NetDisplayObjects, so repeated activation replaces the
 * previous billboard.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel;
using Microsoft.DirectX;
using ManagedElectron;
using DaltaVex.IO;
using DaltaVex.IO.GFF;
using DaltaVex.IO.TwoDA;
using DaltaVex.TORMERENMath;
using DaltaVex.Utils;
using DaltaVex.UI;
using DaltaVex.Effects;
using DaltaVex.NetDisplay;

namespace DaltaVex.Effects
{
	[Serializable]
	public class SEFBillboard : SEFEvent
	{
		/// <summary>
		/// The live display object is skipped by serialization, so after deserializing it stays
		/// null until Activate runs.
		/// </summary>
		[NonSerialized]
		private NetDisplayBillboard m_cSEFBillboard = null;

		public override NWN2_GameModelEnums.NWN2_SpecialEffectType EffectType
		{
			get { return NWN2_GameModelEnums.NWN2_SpecialEffectType.type_Billboard; }
		}

		[Browsable(false)]
		public override ushort ResourceType
		{
			get { return BWResourceTypes.GetResourceType("bbx"); }
		}

		[ResourceEntry("BBX")]
		public override IResourceEntry DefinitionFile
		{
			get { return m_cDefinitionFile; }
			set { m_cDefinitionFile = value; }
		}

		public override void XmlSerialize(XmlDocument cDocument, XmlNode cParent)
		{
			base.XmlSerialize(cDocument, cParent);
		}
		public override void XmlUnserialize(XmlDocument cDocument, XmlNode cParent)
		{
			base.XmlUnserialize(cDocument, cParent);
		}

		public SEFBillboard()
		{
		}
		public SEFBillboard(System.Runtime.Serialization.SerializationInfo cInfo, System.Runtime.Serialization.StreamingContext cContext)
			: base(cInfo, cContext)
		{
		}

		public override void Activate(NetDisplayScene cScene, NetDisplayObject cFirstObject, NetDisplayObject cSecondObject, NWN2_Attach cFirstAttach, NWN2_Attach cSecondAttach)
		{
			// Removing the previous billboard first keeps a repeated Activate from leaving an
			// older instance registered.
			Deactivate();
			// Without a usable definition the event stays inactive, with the field left null by
			// the Deactivate call above.
			if(DefinitionFile == null || DefinitionFile is MissingResourceEntry)
				return;

			Stream resourceStream = DefinitionFile.GetStream(false);

			m_cSEFBillboard = new NetDisplayBillboard();
			m_cSEFBillboard.ID = NetDisplayManager.Instance.NextObjectID;
			m_cSEFBillboard.XmlUnserialize(resourceStream);

			// The definition is released only after XmlUnserialize has read the stream.
			DefinitionFile.Release();

			lock(cScene.Objects.SyncRoot)
				cScene.Objects.Add(m_cSEFBillboard);
			lock(NetDisplayManager.Instance.Objects.SyncRoot)
				NetDisplayManager.Instance.Objects.Add(m_cSEFBillboard);
			
			// For example, Position (1,0,0) plus ParentPosition (0,2,0) gives (1,2,0).
			Vector3 vFinalPos = Position + ParentPosition;

			NetDisplayObject cParent = cFirstObject;
			NWN2_Attach eAttach = cFirstAttach;
			// The second object is used only when the first attachment is undefined and the second
			// is not; if both are undefined the first object is kept.
			if(cFirstAttach == NWN2_Attach.attach_Undefined_ZERO && cSecondAttach != NWN2_Attach.attach_Undefined_ZERO)
			{
				cParent = cSecondObject;
				eAttach = cSecondAttach;
			}
			m_cSEFBillboard.Position = vFinalPos;
			NetDisplayManager.Instance.MoveObjects(new NetDisplayObjectCollection(m_cSEFBillboard), ChangeType.Absolute, false, vFinalPos);

			m_cSEFBillboard.RefreshStateToRenderer();
			lock (NetDisplayObjects.SyncRoot)
				NetDisplayObjects.Add(m_cSEFBillboard);
			// The attachment offset uses Position alone, without ParentPosition.
			NetDisplayManager.Instance.AttachObject(m_cSEFBillboard, cParent, eAttach, RHMatrix.Translation(Position));
		}

		public override void Deactivate()
		{
			if(m_cSEFBillboard != null)
			{
				if(m_cSEFBillboard.Scene != null)
					lock(m_cSEFBillboard.Scene.Objects.SyncRoot)
					m_cSEFBillboard.Scene.Objects.Remove(m_cSEFBillboard);
				lock(NetDisplayManager.Instance.Objects.SyncRoot)
					NetDisplayManager.Instance.Objects.Remove(m_cSEFBillboard);
				m_cSEFBillboard = null;
			}
			// Cleared even when no billboard was active.
			NetDisplayObjects.Clear();
		}
	}
}
