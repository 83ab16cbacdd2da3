/*
 * Holds a diagram element that links a first and a second display object and can be flagged to
 * draw an arrowhead; it reports itself as the connector display type.
 */
using System.Windows.Forms;

using DaltaVex.UI.PropertyGridDesigner;
using DaltaVex.UI;


namespace DaltaVex.NetDisplay
{
	/// <summary>
	/// A display object connecting two other display objects.
	/// </summary>
	public class NetDisplayConnector : NetDisplayObject
	{
		#region Private Variables
		private NetDisplayObject m_cFirstObject;
		private NetDisplayObject m_cSecondObject;
		/// <summary>
		/// Connectors start without an arrowhead until DrawArrowhead is set.
		/// </summary>
		private bool m_bDrawArrowhead = false;
		#endregion

		#region Constructor/Destructor
		public NetDisplayConnector()
		{
		}
		#endregion

		#region Information Methods
		public override NetDisplayType GetDisplayType()
		{
			// Callers can tell connectors apart from other display objects by this value, without
			// a type check.
			return NetDisplayType.NETDISPLAY_TYPE_CONNECTOR;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Browsable(false) hides the linked objects and the arrowhead flag from a property grid,
		/// so they are set only through code.
		/// </summary>
		[
		System.ComponentModel.Browsable(false)
		]
		public NetDisplayObject FirstObject
		{
			get
			{
				return m_cFirstObject;
			}
			set
			{
				m_cFirstObject = value;
			}
		}

		[
		System.ComponentModel.Browsable(false)
		]
		public NetDisplayObject SecondObject
		{
			get
			{
				return m_cSecondObject;
			}
			set
			{
				m_cSecondObject = value;
			}
		}

		[
		System.ComponentModel.Browsable(false)
		]
		public bool DrawArrowhead
		{
			get
			{
				return m_bDrawArrowhead;
			}
			set
			{
				m_bDrawArrowhead = value;
			}
		}
		#endregion
	}
}
