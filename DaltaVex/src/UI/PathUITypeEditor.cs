/*
 * Lets a string property in a property grid be chosen with a folder browser. The current string
 * seeds the browser, and the chosen folder replaces it only when the user confirms.
 */
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;

namespace DaltaVex.UI
{
	/// <summary>	Editor for the path user interface type.
	/// 			</summary>
	public class PathUITypeEditor : UITypeEditor
	{
		/// <summary>	Constructor. </summary>
		public PathUITypeEditor()
		{
		}

		/// <summary>	Gets the edit style. </summary>
		/// <param name="context">	The context. </param>
		/// <returns>	The edit style. </returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			// The modal style makes the property grid show an ellipsis button that calls
			// EditValue.
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>	Edit value. </summary>
		/// <param name="context">		The context. </param>
		/// <param name="provider">   	The provider. </param>
		/// <param name="value">	  	The value. </param>
		/// <returns>	An object. </returns>
		public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value) 
		{ 
			// If the value isn't a string - just let the base handle it.
			string sSelection = value as string;
			// Null and non-string values go to the base editor, which returns the value unchanged.
			if (sSelection == null)
				return base.EditValue(context, provider, value);
			
			//Build the dialog off of the current selection.
			using (FolderBrowserDialog cFolderBrowser = new FolderBrowserDialog())
			{
				// The browser opens at the current path; on cancel the original object is returned
				// untouched.
				cFolderBrowser.SelectedPath = sSelection;

				// Dispaly the folder browser.
				if (cFolderBrowser.ShowDialog() == DialogResult.OK)
				{
					// User seleted OK - use the selected path.
					return cFolderBrowser.SelectedPath;
				}
			}

			// The user canceled, just return the current value.
			return value;
		}
	}
}
