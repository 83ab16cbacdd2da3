/*
 * Holds per-window display settings: the native handle, the scene, the widescreen and marquee
 * flags, and the marquee rectangle. All of these are plain stored values except ActiveWindow.
 * ActiveWindow passes the window to the NetDisplayManager singleton only when its value really
 * changes and a scene is assigned.
 */
using System.Drawing;

using Microsoft.DirectX;

namespace DaltaVex.NetDisplay
{
	/////////////////////////////////////////////////////////////////////////////////////////////
	// NetDisplayWindow Class                                                                  //
	/////////////////////////////////////////////////////////////////////////////////////////////

	public class NetDisplayWindow
	{
        private NetDisplayScene m_Scene;
        private System.IntPtr m_hWindow;
		private bool m_bWidescreenMode;
		private bool m_bDrawMarquee;
		private Rectangle m_MarqueeRectangle = Rectangle.Empty;
		private bool m_bActiveWindow = false;

		public NetDisplayWindow()
        {
        }

		public NetDisplayScene Scene
		{
			get { return m_Scene; }
			set { m_Scene = value; }
		}

		public System.IntPtr Handle
		{
			get { return m_hWindow; }
			set { m_hWindow = value; }
		}

		public bool WidescreenMode
		{
			get { return m_bWidescreenMode; }
			set { m_bWidescreenMode = value; }
		}

		public bool DrawMarquee
		{
			get { return m_bDrawMarquee; }
			set { m_bDrawMarquee = value; }
		}

		public Rectangle MarqueeRectangle
		{
			get { return m_MarqueeRectangle; }
			set { m_MarqueeRectangle = value; }
		}

		public bool ActiveWindow
		{
			get { return m_bActiveWindow; }
			set 
			{
				// Assigning the same value again sends nothing.
				if(m_bActiveWindow != value)
				{
					m_bActiveWindow = value;
					
					// Without a scene, the new flag is stored but not sent to the manager.
					if(this.Scene != null)
					{
						NetDisplayManager.Instance.SetWindowProperty(this);
					}
				}
			}
		}
	}
}
