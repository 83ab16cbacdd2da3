/*
 * Runs a ThreadedProgressDialog on its own STA thread, where the worker sets both texts and reads
 * them back. The test then checks that ShowDialog returned by itself and that RunningInstance is
 * cleared.
 */
using System.Threading;
using System.Windows.Forms;
using DaltaVex.UI;
using Xunit;

namespace Tests
{
	public class ProgressDialogTests
	{
		[Fact]
		public void DialogRunsItsWorkerShowsItsTextsAndClosesByItself()
		{
			string sMessage = null, sSubMessage = null;
			bool bReturned = false;
			Thread cUIThread = new Thread( () =>
			{
				using ( ThreadedProgressDialog cDialog = new ThreadedProgressDialog() )
				{
					cDialog.WorkerThread = () =>
					{
						ThreadedProgressDialog.RunningInstance.Message = "Loading";
						ThreadedProgressDialog.RunningInstance.SubMessage = "file 1 of 1";
						sMessage = ThreadedProgressDialog.RunningInstance.Message;
						sSubMessage = ThreadedProgressDialog.RunningInstance.SubMessage;
					};
					cDialog.ShowDialog();
					bReturned = true;
				}
			} );
			// Windows Forms needs a single-threaded apartment, so this is set before Start.
			cUIThread.SetApartmentState( ApartmentState.STA );
			cUIThread.Start();

			// A false Join after 30 seconds means ShowDialog never returned.
			Assert.True( cUIThread.Join( 30000 ) );
			Assert.True( bReturned );
			Assert.Equal( "Loading", sMessage );
			Assert.Equal( "file 1 of 1", sSubMessage );
			Assert.Null( ThreadedProgressDialog.RunningInstance );
		}
	}
}
