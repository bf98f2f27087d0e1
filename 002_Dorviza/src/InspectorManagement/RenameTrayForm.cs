/*
 * Lets the user rename an inspector tray. The public constructor fills the text box with the
 * tray's current caption. When focus leaves the box, the Validating handler checks the new name
 * against the manager's uniqueness, blank and length rules and shows an error if one fails. The
 * rename button writes the name to both the tray's caption and its tab caption, then hides the
 * form with an OK result.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dorviza.Localization;

namespace Dorviza.InspectorManagement
{
	/// <summary>
	/// Dialog for renaming an inspector tray.
	/// </summary>
	public class RenameTrayForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.TextBox inspectorNameTextBox;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button renameButton;
		private System.ComponentModel.Container components;

		/// <summary>
		/// Caption at the time the dialog opened; a name that fails the uniqueness check is put
		/// back to this value.
		/// </summary>
		private string _defaultName;
		private InspectorManager _inspectorManager;
		private ucInspectorTray _tray;
        Dorviza.Localization.LocalizedStrings loc_strings =
            new Dorviza.Localization.LocalizedStrings("Dorviza.InspectorManagement.ucInspectorStrings");

        /// <summary>
        /// Chains to the designer constructor first so the text box exists before its text is set.
        /// </summary>
        public RenameTrayForm(InspectorManager inspectorManager, ucInspectorTray tray) : this()
		{
			_inspectorManager = inspectorManager;
			_tray = tray;
			_defaultName = tray.Caption;
			inspectorNameTextBox.Text = _defaultName;
        }

		private RenameTrayForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing )
			{
				if ( components != null )
					components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenameTrayForm));
			this.nameLabel = new System.Windows.Forms.Label();
			this.inspectorNameTextBox = new System.Windows.Forms.TextBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.renameButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// nameLabel
			// 
			resources.ApplyResources(this.nameLabel, "nameLabel");
			this.nameLabel.Name = "nameLabel";
			// 
			// inspectorNameTextBox
			// 
			this.inspectorNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.inspectorNameTextBox, "inspectorNameTextBox");
			this.inspectorNameTextBox.Name = "inspectorNameTextBox";
			this.inspectorNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.inspectorNameTextBox_Validating);
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.CausesValidation = false;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// renameButton
			// 
			resources.ApplyResources(this.renameButton, "renameButton");
			this.renameButton.Name = "renameButton";
			this.renameButton.Click += new System.EventHandler(this.renameButton_Click);
			// 
			// RenameTrayForm
			// 
			this.AcceptButton = this.renameButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.cancelButton;
			this.ControlBox = false;
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.renameButton);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.inspectorNameTextBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "RenameTrayForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// No check is made here; the name rules live in the text box's Validating handler.
		/// </summary>
		private void renameButton_Click(object sender, System.EventArgs e)
		{
			string trayName = inspectorNameTextBox.Text;
			_tray.Caption = trayName;
			_tray.TabCaption = trayName;
            DialogResult = DialogResult.OK;
            Hide();
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
            DialogResult = DialogResult.Cancel;
            Hide();
        }

		private void inspectorNameTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string messageText = null;

			// Checks run only when the name differs from the caption, so an unchanged name always
			// passes. The three checks run in turn, and a later failure overwrites an earlier
			// message, so only the last failing rule is shown.
			if (inspectorNameTextBox.Text.CompareTo(_tray.Caption) != 0)
			{
                if (!_inspectorManager.IsNewTrayName(inspectorNameTextBox.Text))
                {
                    messageText = loc_strings.LS("inspector.name.unique");
                    // A uniqueness failure restores the original name, so the blank and length
                    // checks that follow test the restored name.
                    inspectorNameTextBox.Text = _defaultName;
                    e.Cancel = true;
                }
                if (!_inspectorManager.IsValidTrayName(inspectorNameTextBox.Text))
                {
                    messageText = loc_strings.LS("inspector.name.blank");
                    e.Cancel = true;
                }
                if (!_inspectorManager.IsValidTrayNameLength(inspectorNameTextBox.Text))
                {
                    messageText = loc_strings.LS("inspector.name.max.length") +
                                          _inspectorManager.MaxInspectorTrayNameLength.ToString();
                    e.Cancel = true;
                }
            }

			// Setting e.Cancel keeps focus in the text box; the message box is owned by this form.
			if (e.Cancel)
			{
				MessageBox.Show(this,messageText, loc_strings.LS("inspector.name.error"),
				 	            MessageBoxButtons.OK,
					            MessageBoxIcon.Exclamation);
			}
  		}
	}
}
