/*
 * Shows a marquee progress form while a caller-supplied delegate runs on a worker thread, and
 * closes the form when the delegate returns. The first paint starts the worker and hooks
 * Application.Idle. The worker updates Message and SubMessage by storing the text and signaling an
 * event; OnIdle, on the UI thread, copies the text into the labels and signals back. When the
 * delegate finishes, the worker marshals CloseAndDestroy onto the UI thread. A static slot exposes
 * the registered dialog through RunningInstance so worker code can reach it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

using DaltaVex.Utils;

namespace DaltaVex.UI
{
	/// <summary>	A threaded progress dialog. </summary>
	public class ThreadedProgressDialog : Form
	{
		/// <summary>	A delegate that represents the worker thread. </summary>
		public delegate void WorkerThreadDelegate();

		/// <summary>	Label holding the progress bars text.
		/// </summary>
		private System.Windows.Forms.Label lblCurrentlyLoading;
		/// <summary>	Label holding the sub message. </summary>
		private System.Windows.Forms.Label lblSubMessage;
		/// <summary>	The progress bar on the dialog.
		/// </summary>
		private System.Windows.Forms.ProgressBar prgProgessBar;

		/// <summary>	Required designer variable. </summary>
		private System.ComponentModel.Container components = null;
		#region Fields
		/// <summary>	The created dialogue, null if none. </summary>
		private static ThreadedProgressDialog m_cCreatedDialog;

		/// <summary>	The worker thread delegate. </summary>
		private WorkerThreadDelegate m_cWorkerThreadDelegate;
		/// <summary>	Worker thread. </summary>
		private Thread m_cWorkerThread;

		/// <summary>	true to m loaded. </summary>
		private bool m_bLoaded;

		/// <summary>	Cursor set while executing long running tasks. </summary>
		private OEIWaitCursor m_cWaitCursor;
		/// <summary>	true to modification finished. </summary>
		private bool m_bModificationFinished;

		/// <summary>	true to is first time. </summary>
		private bool m_bIsFirstTime = true;

		/// <summary>	The modification message set event. </summary>
		ManualResetEvent m_cModificationMessageSetEvent = new ManualResetEvent(false);
		/// <summary>	The modification message complete event. </summary>
		ManualResetEvent m_cModificationMessageCompleteEvent = new ManualResetEvent(false);
		/// <summary>	The modification sub message set event. </summary>
		ManualResetEvent m_cModificationSubMessageSetEvent = new ManualResetEvent(false);
		/// <summary>	The modification sub message complete event. </summary>
		ManualResetEvent m_cModificationSubMessageCompleteEvent = new ManualResetEvent(false);
		/// <summary>	The body of the set message event. </summary>
		ManualResetEvent m_cSetMessageEvent = new ManualResetEvent(false);

		/// <summary>	Message describing the modification. </summary>
		private string m_sModificationMessage = String.Empty;
		/// <summary>	Message describing the modification sub. </summary>
		private string m_sModificationSubMessage = String.Empty;
		#endregion

		/// <summary>	Initializes a new instance of the ThreadedProgressDialog class. </summary>
		public ThreadedProgressDialog()
		{
			InitializeComponent();
		}
		
		/// <summary>	Releases the unmanaged resources used by the ThreadedProgressDialog and optionally
		/// 			releases the managed resources. </summary>
		/// <param name="disposing">	true to release both managed and unmanaged resources; false to
		/// 							release only unmanaged resources. </param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				m_cModificationMessageSetEvent.Close();
				m_cModificationMessageCompleteEvent.Close();
				m_cModificationSubMessageSetEvent.Close();
				m_cModificationSubMessageCompleteEvent.Close();
				m_cSetMessageEvent.Close();
			}
			
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		/// <summary>	Initializes the component. </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThreadedProgressDialog));
			this.lblCurrentlyLoading = new System.Windows.Forms.Label();
			this.lblSubMessage = new System.Windows.Forms.Label();
			this.prgProgessBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// lblCurrentlyLoading
			// 
			resources.ApplyResources(this.lblCurrentlyLoading, "lblCurrentlyLoading");
			this.lblCurrentlyLoading.Name = "lblCurrentlyLoading";
			// 
			// lblSubMessage
			// 
			resources.ApplyResources(this.lblSubMessage, "lblSubMessage");
			this.lblSubMessage.Name = "lblSubMessage";
			// 
			// prgProgessBar
			// 
			resources.ApplyResources(this.prgProgessBar, "prgProgessBar");
			this.prgProgessBar.Name = "prgProgessBar";
			this.prgProgessBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			// 
			// ThreadedProgressDialog
			// 
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.prgProgessBar);
			this.Controls.Add(this.lblSubMessage);
			this.Controls.Add(this.lblCurrentlyLoading);
			this.Name = "ThreadedProgressDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);

		}
#endregion
		
		/// <summary>	Executes the load action. </summary>
		/// <param name="sender">	Source of the event. </param>
		/// <param name="e"> 		Event information. </param>
		private void OnLoad(object sender, EventArgs e)
		{
			// From this point on, Message and SubMessage use the cross-thread handshake instead of
			// writing the labels directly.
			m_bLoaded = true;
		}

		#region Methods
		/// <summary>	Raises the paint event. </summary>
		/// <param name="e">	Paint event information. </param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			//This is true on the first paint event only.
			//Because this is a Modal Dialog, I don't have to worry about
			//changing that flag later.
			if (m_bIsFirstTime)
			{
				m_bIsFirstTime = false;
				// This is skipped in the designer, so painting at design time starts no thread.
				if (!CommonUtils.DesignMode)
				{
					// Only a dialog painted while the static slot is empty takes it; a second
					// dialog shown at the same time leaves the slot alone.
					if (m_cCreatedDialog == null)
						m_cCreatedDialog = this;

					// Show an hour glass cursor for us - we can't set Cursor.Current
					// because the worker thread we create below will set it back to the
					// normal pointer.
					m_cWaitCursor = new OEIWaitCursor();

					// Start up a worker thread to run the work delegate.
					m_cWorkerThread = new Thread(new ParameterizedThreadStart(WorkerThreadDelegateOwner));
					// An STA worker can use components that need a single-threaded apartment; as a
					// background thread it does not keep the process alive on exit.
					m_cWorkerThread.SetApartmentState(ApartmentState.STA);
					m_cWorkerThread.IsBackground = true;
					m_cWorkerThread.Name = "ThreadedProgressDialog_WorkerThreadDelegateOwner";
					if (m_cWorkerThread != null)
						m_cWorkerThread.Start(WorkerThread);

					// Updates the worker posts before this hook exists are picked up once the UI
					// thread next goes idle.
					SetupEvents();
				}
			}
		}

		/// <summary>
		/// A delegate that represents that, when invoked, controls the execution lifetime 
		/// of the progress dialog.
		/// </summary>
		/// <param name="oThreadedProgress">The object param should be of type thread
		/// progress dialog.</param>
		private void WorkerThreadDelegateOwner(object oThreadedProgress)
		{	
			//Cast to the WorkerThreadDelegate and invoke.
			WorkerThreadDelegate cThreadDelegate = oThreadedProgress as WorkerThreadDelegate;
			// WorkerThread must be set before the first paint; otherwise the cast yields null and
			// this call throws.
			cThreadDelegate();
			
			m_bModificationFinished = true;
			// Invoke blocks the worker until CloseAndDestroy has run on the UI thread; the call
			// goes through this dialog, which the static slot may no longer hold.
			this.Invoke(new MethodInvoker(CloseAndDestroy));
		}

		/// <summary>	Event handler. Called by Application for idle events. </summary>
		/// <param name="sender">	Source of the event. </param>
		/// <param name="e">			Event information. </param>
		private void OnIdle(object sender, EventArgs e)
		{
			// WaitOne with a zero timeout only polls, so OnIdle never stalls the UI thread.
			if (m_cModificationMessageSetEvent.WaitOne(0, false)) // Continue right away without waiting
			{
				// set the message state text
				this.lblCurrentlyLoading.Text = m_sModificationMessage;
				
				// The set event is taken back and the complete event signaled, which releases a
				// setter waiting in Message.
				this.m_cModificationMessageSetEvent.Reset();
				this.m_cModificationMessageCompleteEvent.Set();
			}
			
			if (m_cModificationSubMessageSetEvent.WaitOne(0, false)) // Continue right away without waiting
			{
				// set the message state text
				this.lblSubMessage.Text = m_sModificationSubMessage;
				
				this.m_cModificationSubMessageSetEvent.Reset();
				this.m_cModificationSubMessageCompleteEvent.Set();
			}

			m_cSetMessageEvent.WaitOne(0, false);
		}

		/// <summary>	Setups the events. </summary>
		private void SetupEvents()
		{
			Application.Idle += new EventHandler(OnIdle);
		}

		/// <summary>	Removes the events. </summary>
		private void RemoveEvents()
		{
			Application.Idle -= new EventHandler(OnIdle);
		}

		/// <summary>	Gets or sets the message display in the progress form. </summary>
		/// <value>	The message. </value>
		public string Message
		{
			get { return this.lblCurrentlyLoading.Text; }
			// Before the form loads, the label is written directly on the calling thread. After
			// load, the text is handed to OnIdle and the caller waits on the complete event, reset
			// first so that each call waits for its own update. After load this setter must be
			// called from a thread other than the UI thread, because a UI-thread caller would wait
			// on an event that only its own idle handler sets.
			set 
			{ 
				m_sModificationMessage = value;
				if (m_bLoaded)
				{
					m_cModificationMessageCompleteEvent.Reset();
					m_cModificationMessageSetEvent.Set();
					m_cModificationMessageCompleteEvent.WaitOne();
				}
				else
					this.lblCurrentlyLoading.Text = value; 
			}
		}

		/// <summary>	Gets or sets a message describing the sub. </summary>
		/// <value>	A message describing the sub. </value>
		public string SubMessage
		{
			get { return this.lblSubMessage.Text; }
			// This uses the same handshake as Message, with its own event pair and label.
			set 
			{
				m_sModificationSubMessage = value;
				if (m_bLoaded)
				{
					m_cModificationSubMessageCompleteEvent.Reset();
					m_cModificationSubMessageSetEvent.Set();
					m_cModificationSubMessageCompleteEvent.WaitOne();
				}
				else
					this.lblSubMessage.Text = value; 
			}
		}

		/// <summary>	Get or sets the current worker thread. </summary>
		/// <value>	The worker thread. </value>
		public WorkerThreadDelegate WorkerThread
		{
			// The delegate is read once, on first paint, when the worker thread is started with
			// it.
			get { return m_cWorkerThreadDelegate; }
			set { m_cWorkerThreadDelegate = value; }
		}

		/// <summary>	The created dialog. </summary>
		/// <value>	Which dialog is created. </value>
		public static ThreadedProgressDialog RunningInstance
		{
			// This is null when no dialog is registered; it is set on first paint and cleared in
			// CloseAndDestroy.
			get { return m_cCreatedDialog; }
		}

		/// <summary>	Closes the ThreadedProgressDialog and releases all resources associated
		/// 			with it. </summary>
		private void CloseAndDestroy()
		{
			// Unhooking first stops OnIdle from touching the labels of a closed form.
			RemoveEvents();

			this.Close();

			// The static slot is cleared only if this dialog owns it.
			if (m_cCreatedDialog == this)
				m_cCreatedDialog = null;

			// The wait cursor created on first paint is disposed after the form closes.
			m_cWaitCursor.Dispose();
			m_cWaitCursor = null;
		}
		#endregion
	}
}
