/*
 * Shows the wait cursor over the application's forms from creation until Dispose.
 */
using System;
using System.Windows.Forms;

namespace DaltaVex.UI
{
	public class OEIWaitCursor : IDisposable
	{
		public OEIWaitCursor()
		{
			Application.UseWaitCursor = true;
		}

		public void Dispose()
		{
			Application.UseWaitCursor = false;
		}
	}
}
