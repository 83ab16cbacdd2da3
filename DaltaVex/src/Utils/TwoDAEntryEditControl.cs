/*
 * A user control for picking rows of a 2DA table: a list box, a splitter, and a panel holding an
 * optional previewer and a hidden open button. The host fills the list box, the hashtable from
 * list index to table row, and the table name, column name and string-ref flag. When the selection
 * changes to an index found in that hashtable, the previewer receives a TwoDAReference built from
 * those values. Double-click raises ResourceSelected. On load, move or resize, the control shifts
 * itself back onto its screen; resizing also resizes the preview panel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using DaltaVex.Utils;

namespace DaltaVex.Utils
{
    public class TwoDAEntryEditControl : UserControl
    {
        public TwoDAEntryEditControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResourceEntryEditControl));
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.previewerHost = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.listBoxItems = new System.Windows.Forms.ListBox();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.panel4.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitter2
            // 
            resources.ApplyResources(this.splitter2, "splitter2");
            this.splitter2.Name = "splitter2";
            this.splitter2.TabStop = false;
            // 
            // previewerHost
            // 
            resources.ApplyResources(this.previewerHost, "previewerHost");
            this.previewerHost.Name = "previewerHost";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.listBoxItems);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // listBox
            // 
            resources.ApplyResources(this.listBoxItems, "listBox");
            this.listBoxItems.FormattingEnabled = true;
            this.listBoxItems.Name = "listBox";
            this.listBoxItems.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxItems.DoubleClick += new System.EventHandler(this.listBox_DoubleClick);
            this.listBoxItems.SelectedIndexChanged += new System.EventHandler(this.listBoxIndexChanged);
            // 
            // buttonOpen
            // 
            resources.ApplyResources(this.buttonOpen, "buttonOpen");
            this.buttonOpen.Name = "buttonOpen";
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.previewerHost);
            this.panelButtons.Controls.Add(this.buttonOpen);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            // 
            // FileEntryEditControl
            // 
            this.Controls.Add(this.splitter2);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panelButtons);
            this.Name = "FileEntryEditControl";
            this.Size = new System.Drawing.Size(406, 318);
            this.Enter += new System.EventHandler(this.FileEntryEditControl_Enter);
            this.LocationChanged += new System.EventHandler(this.FileEntryEditControl_LocationChanged);
            this.Load += new System.EventHandler(this.FileEntryEditControl_Load);
            this.SizeChanged += new System.EventHandler(this.FileEntryEditControl_SizeChanged);
            this.panel4.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            buttonOpen.Visible = false;
        }
        #endregion

        private Splitter splitter2;
        private Panel previewerHost;
        private Panel panel4;
		private System.Windows.Forms.ListBox listBoxItems;
		/// <summary>
		/// Public, so outside code can reach it; InitializeComponent leaves it hidden.
		/// </summary>
		public System.Windows.Forms.Button buttonOpen;
        private Panel panelButtons;

		/// <summary>
		/// Exposes the inner list box so the host can fill it and read its selection.
		/// </summary>
		public System.Windows.Forms.ListBox listBox
		{
			get { return listBoxItems; }
		}

        /// <summary>
        /// Maps the index of listItems that store row strings.
        /// </summary>
		public System.Collections.Hashtable TwoDAListBoxIndexStringToRowIndex = new System.Collections.Hashtable();

        private System.ComponentModel.IContainer components;

        #region ResourceSelected Event
        /// <summary>
        /// Event called when the double-clicked, which we decide means "Selected".
        /// </summary>
        private EventHandler ResourceSelectedHandler;
        /// <summary>
        /// Set only through the Previewer property; null means no preview is shown.
        /// </summary>
        private I2DAPreviewer previewTarget;

        /// <summary>
        /// Handles event when user double-clicks listbox item and selects it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox_DoubleClick(object sender, EventArgs e)
        {
            if (ResourceSelectedHandler != null)
            {
                ResourceSelectedHandler(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// When focus enters, scrolls the list so the first selected item is at the top; with no
        /// selection nothing moves.
        /// </summary>
        private void FileEntryEditControl_Enter(object sender, EventArgs e)
        {
            if (listBox.SelectedItems.Count > 0)
                listBox.TopIndex = listBox.Items.IndexOf(listBox.SelectedItems[0]);
        }

        /// <summary>
        /// Handles the event when the user presses Enter within the resource listbox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if(ResourceSelectedHandler != null)
                    ResourceSelectedHandler(this, EventArgs.Empty);
                e.Handled = true;
            }
        }

		/// <summary>
		/// Handles event when user selects an item in the listbox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void listBoxSelectedIndexChanged(object sender, System.EventArgs e)
        {
            if(ResourceSelectedHandler != null)
                ResourceSelectedHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Places the control on screen once it loads.
        /// </summary>
        private void FileEntryEditControl_Load(object sender, EventArgs e)
        {
            UpdatePosition();
        }

        private void FileEntryEditControl_LocationChanged(object sender, EventArgs e)
        {
            // UpdatePosition sets Bounds itself, which raises LocationChanged again; the flag
            // stops that nested call.
            if (!bLocationChanged)
                UpdatePosition();
        }

        private void FileEntryEditControl_SizeChanged(object sender, EventArgs e)
        {
            // The same flag guards resizing, since the Bounds change in UpdatePosition can also
            // raise SizeChanged.
            if (!bLocationChanged)
            {
                UpdateComponents();
                UpdatePosition();
            }
        }

        /// <summary>
        /// Shifts the control, without resizing it, back inside the screen that contains its
        /// location. Example: on a screen from 0 to 1920 wide, a control at X 1800 and 300 wide has
        /// Right 2100, so x becomes 1800 - 180 = 1620. The finally block clears the guard flag even
        /// if an exception is thrown.
        /// </summary>
        private void UpdatePosition()
        {
            try
            {
                bLocationChanged = true;
                // Fudge onto screen.
                Screen myScreen = Screen.FromPoint(this.Location);
                if (!myScreen.Bounds.Contains(this.Bounds))
                {
                    int x = this.Bounds.X;
                    int y = this.Bounds.Y;
                    if (this.Bounds.Right > myScreen.Bounds.Right)
                        x -= this.Bounds.Right - myScreen.Bounds.Right;
                    if (this.Bounds.Left < myScreen.Bounds.Left)
                        x += myScreen.Bounds.Left - this.Bounds.Left;
                    if (this.Bounds.Top < myScreen.Bounds.Top)
                        y += myScreen.Bounds.Top - this.Bounds.Top;
                    if (this.Bounds.Bottom > myScreen.Bounds.Bottom)
                        y -= this.Bounds.Bottom - myScreen.Bounds.Bottom;
                    this.Bounds = new Rectangle(new Point(x, y), this.Bounds.Size);
                }
            }
            finally
            {
                bLocationChanged = false;
            }
        }

        private void UpdateComponents()
        {
            if (Previewer != null)
            {
                // Width follows the control and height is a share of it. Example: 318 × 0.4 =
                // 127.2, truncated to 127.
                previewerHost.Size = new System.Drawing.Size(this.Size.Width, (int)(this.Size.Height * PreviewerSizePercentage));
            }
        }

        public I2DAPreviewer Previewer
        {
            get { return previewTarget; }
            // Takes the old previewer's control out of the host panel before adding the new one,
            // docks the new one to fill and brings it to the front, then resizes the panel.
            // Setting null just removes the old control.
            set
            {
                if (previewTarget != null)
                    previewerHost.Controls.Remove(previewTarget.PreviewControl);
                previewTarget = value;
                if (previewTarget != null)
                {
                    previewerHost.Controls.Add(previewTarget.PreviewControl);
                    previewTarget.PreviewControl.Dock = DockStyle.Fill;
                    previewTarget.PreviewControl.BringToFront();
                }
                UpdateComponents();
            }
        }

        /// <summary>
        /// The preview panel's default share of the control height; the setter applies a new value
        /// at once.
        /// </summary>
        private float fPreviewerSizePercentage = 0.4f;

        public float PreviewerSizePercentage
        {
            get { return fPreviewerSizePercentage; }
            set
            {
                fPreviewerSizePercentage = value;
                UpdateComponents();
            }
        }

        /// <summary>
        /// Handlers go into the private delegate field that the double-click handler invokes.
        /// </summary>
        public event System.EventHandler ResourceSelected
        {
            add
            {
                this.ResourceSelectedHandler += value;
            }
            remove
            {
                this.ResourceSelectedHandler -= value;
            }
        }
	
		/// <summary>
        /// Set is used by the form to fill in the details panel.
        /// </summary>
		public string TwoDAName
		{
			set { m_s2DAName = value; }
		}
		
		/// <summary>
		/// Set by the form object.
		/// </summary>
		public string ColumnName
		{
			set { m_sColumnName = value; }
		}

        /// <summary>
		/// Set by the form object.
		/// </summary>
		public bool isStringRef
		{
			set { m_bIsStringRef = value; }
		}
		
		//	these keep track of the two da name, column name, and stringref status
		//	which are passed in by the form object from the xml file:
		private string			m_s2DAName = string.Empty;
		/// <summary>
		/// Read only when the selection changes, to build the previewer's TwoDAReference.
		/// </summary>
		private string			m_sColumnName = string.Empty;
		private bool			m_bIsStringRef = false;

		/// <summary>
		/// Listener function. When selection changes, fire update event. 
		/// </summary>
		private void listBoxIndexChanged(object sender, System.EventArgs e)
		{
			//	if no previewer was set by the form, don't call it.
			if (Previewer != null && this.TwoDAListBoxIndexStringToRowIndex.ContainsKey(listBox.SelectedIndex))
			{
				// A new reference is built for each change from the stored table name, column
				// name, string-ref flag and the row mapped from the selected index. No selection
				// (index -1), or an index missing from the hashtable, leaves the previewer as it
				// was.
				Previewer.PreviewTarget	= new DaltaVex.IO.TwoDA.TwoDAReference(
					m_s2DAName, m_sColumnName, m_bIsStringRef, (int)this.TwoDAListBoxIndexStringToRowIndex[listBox.SelectedIndex]);
				//	first get the row from the listbox and pass it on to the previewer:
			}
		}
		
		
		
		/// <summary>
		/// Hide the panel of details so that the file list takes up the entire window.
		/// </summary>
		public void ShowListFullScreen()
		{
			// Moving the splitter to 0 shrinks the control it sizes to nothing.
			splitter2.SplitPosition = 0;
		}

        /// <summary>
        /// True only while UpdatePosition runs; the move and resize handlers skip their work while
        /// it is set.
        /// </summary>
        private bool bLocationChanged;
    }
}
