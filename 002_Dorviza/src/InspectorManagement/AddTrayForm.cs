/*
 * Dialog that collects a name and a set of inspectors for a new tray, then builds the tray through
 * the shared InspectorManager. The public constructor fills the name box with a fresh tray name
 * and lists each inspector's caption unchecked, in the order the factory returns keys. While the
 * name is a duplicate, blank or too long, validation on the name box stops focus from leaving it.
 * On Add, checked list positions are mapped back to factory keys and a ucInspectorTray is built
 * and exposed through InspectorTray. The form hides rather than closes, so the caller can read
 * DialogResult and that field afterwards.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using Dorviza.InspectorManagement;
using Dorviza.Localization;

namespace Dorviza.InspectorManagement
{
	/// <summary>
	/// Summary description for AddTrayForm.
	/// </summary>
	public class AddTrayForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private InspectorManager  _inspectorManager;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.CheckedListBox inspectorCheckedListBox;
		private System.Windows.Forms.Label inspectorsLabel;
		private Hashtable inspectorsByCaption = new Hashtable();
		private System.Windows.Forms.TextBox inspectorNameTextBox;
		/// <summary>
		/// Null until Add is clicked; it is assigned only on the path that sets DialogResult to OK.
		/// </summary>
		public ucInspectorTray InspectorTray;
		private LocalizedStrings loc_strings = new LocalizedStrings("Dorviza.InspectorManagement.ucInspectorStrings");
		/// <summary>
		/// Kept so that a duplicate name can be reset to the name offered when the form opened.
		/// </summary>
		private string _defaultName;
		private System.Windows.Forms.Button allButton;

		
		/// <summary>
		/// Chains to the private constructor so the controls exist before the name box and list are
		/// filled.
		/// </summary>
		public AddTrayForm(InspectorManager inspectorManager) : this()
		{
			_inspectorManager = inspectorManager;
	
			// use the default name for initialization and error checking
			_defaultName = _inspectorManager.GetNewTrayName();
			inspectorNameTextBox.Text = _defaultName;
			FillInspectorCheckedListBox();
		}

		private AddTrayForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddTrayForm));
            this.addButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.inspectorNameTextBox = new System.Windows.Forms.TextBox();
            this.nameLabel = new System.Windows.Forms.Label();
            this.inspectorCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.inspectorsLabel = new System.Windows.Forms.Label();
            this.allButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // addButton
            // 
            resources.ApplyResources(this.addButton, "addButton");
            this.addButton.Name = "addButton";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.CausesValidation = false;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // inspectorNameTextBox
            // 
            this.inspectorNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.inspectorNameTextBox, "inspectorNameTextBox");
            this.inspectorNameTextBox.Name = "inspectorNameTextBox";
            this.inspectorNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.inspectorNameTextBox_Validating);
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // inspectorCheckedListBox
            // 
            this.inspectorCheckedListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.inspectorCheckedListBox.CheckOnClick = true;
            resources.ApplyResources(this.inspectorCheckedListBox, "inspectorCheckedListBox");
            this.inspectorCheckedListBox.Name = "inspectorCheckedListBox";
            // 
            // inspectorsLabel
            // 
            resources.ApplyResources(this.inspectorsLabel, "inspectorsLabel");
            this.inspectorsLabel.Name = "inspectorsLabel";
            // 
            // allButton
            // 
            resources.ApplyResources(this.allButton, "allButton");
            this.allButton.Name = "allButton";
            this.allButton.Click += new System.EventHandler(this.allButton_Click);
            // 
            // AddTrayForm
            // 
            this.AcceptButton = this.addButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.cancelButton;
            this.ControlBox = false;
            this.Controls.Add(this.inspectorsLabel);
            this.Controls.Add(this.inspectorCheckedListBox);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.inspectorNameTextBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.allButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "AddTrayForm";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void FillInspectorCheckedListBox()
		{
			inspectorCheckedListBox.Items.Clear();
			// Item i holds the caption for key i, and addButton_Click relies on its own
			// GetInspectorKeys call returning keys in this same order.
			foreach(string key in _inspectorManager.InspectorFactory.GetInspectorKeys())
			{
				inspectorCheckedListBox.Items.Add(_inspectorManager.GetInspector(key).Caption, false);
			}
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// cancelButton has CausesValidation set to false, so cancelling skips the name checks.
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Hide();
		}

		private void addButton_Click(object sender, System.EventArgs e)
		{
			string trayName = inspectorNameTextBox.Text;
			// The typed name is passed for all three name arguments.
			InspectorTray = new ucInspectorTray(trayName,  trayName, trayName, _inspectorManager);
			string[] inspectorKeys = _inspectorManager.InspectorFactory.GetInspectorKeys();
			foreach(int index in inspectorCheckedListBox.CheckedIndices)
			{
				// Checked positions index straight into the key array, e.g. checking only the
				// second item adds inspectorKeys[1].
				InspectorTray.AddInspector(inspectorKeys[index]);
			}
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Hide();
		}

		private void inspectorNameTextBox_Validating(object sender, CancelEventArgs e)
		{
			string error_details = null;

			if(!_inspectorManager.IsNewTrayName(inspectorNameTextBox.Text))
			{
				// new name - make sure I don't show up
				error_details = loc_strings.LS("inspector.name.unique");
				// The reset happens before the blank and length checks, so those run on the
				// default name. Each failing check overwrites error_details, so only the last
				// failure's message is shown.
				inspectorNameTextBox.Text = _defaultName;
				e.Cancel = true;
			}
      
			if(!_inspectorManager.IsValidTrayName(inspectorNameTextBox.Text))
			{
				error_details = loc_strings.LS("inspector.name.blank");
				e.Cancel = true;
			}      

			if(!_inspectorManager.IsValidTrayNameLength(inspectorNameTextBox.Text))
			{
				error_details = loc_strings.LS("inspector.name.max.length") +  _inspectorManager.MaxInspectorTrayNameLength.ToString();
				e.Cancel = true;
			}
		

			if(e.Cancel)
			{
				MessageBox.Show(this, error_details, 
					loc_strings.LS("inspector.name.error"), 
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

			}

		}

		private void allButton_Click(object sender, System.EventArgs e)
		{
			// Checks every listed inspector; this button never unchecks any.
			for(int count = 0; count < inspectorCheckedListBox.Items.Count; count++)
			{
				inspectorCheckedListBox.SetItemChecked(count, true);
			}
		}

	}
}
