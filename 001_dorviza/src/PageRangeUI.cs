/*
 * A Windows Forms user control that lets the user choose either all pages or a page range typed
 * into From and To text boxes. MinStartPage and MaxEndPage hold the allowed bounds and also write
 * them into the boxes, while StartPage and EndPage read the boxes and fall back to those bounds
 * when the text is not an integer. The Validating handlers reject entries that are not numbers or
 * lie outside the bounds: they cancel the focus change and reset the box to its bound. Any text
 * change, and any accepted entry, checks the Range button.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace dorviza
{
	public class PageRangeUI : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel pageRangeCtrlPanel;
		private System.Windows.Forms.TextBox pageRangeEndEdit;
		private System.Windows.Forms.TextBox pageRangeStartEdit;
		private System.Windows.Forms.Label pageRangeToLbl;
		private System.Windows.Forms.RadioButton pageRangeRB;
		private System.Windows.Forms.RadioButton allPagesRB;

		private System.ComponentModel.Container components = null;

		public PageRangeUI() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Writing each bound into its box fires TextChanged, but the setters restore the
			// choice, so the designer's All selection survives construction.
			MinStartPage = 1;
			MaxEndPage = 1;
		}

		// Class properties
		private int min_start_page_;

		[Category("Range Info"), Description("The minimum starting page for the range.")]
		public int MinStartPage {
			get {
				return min_start_page_;
			}

			set {
				// Writing the bound into the box must not switch the choice to the range.
				bool rangeIsAll = RangeIsAll;
				min_start_page_ = value;
				pageRangeStartEdit.Text = Convert.ToString(value);
				RangeIsAll = rangeIsAll;
			}
		}

		private int max_end_page_;
		[Category("Range Info"), Description("The maximum ending page for the range.")]
		public int MaxEndPage {
			get {
				return max_end_page_;
			}

			set {
				// Same save and restore as MinStartPage, since the TextChanged handler would
				// otherwise check the Range button.
				bool rangeIsAll = RangeIsAll;
				max_end_page_ = value;
				pageRangeEndEdit.Text = Convert.ToString(value);
				RangeIsAll = rangeIsAll;
			}
		}

		[Category("Range Info"), Description("Returns true if the All radio button is selected.")]
		public bool RangeIsAll {
			get {
				return allPagesRB.Checked;
			}

			set {
				allPagesRB.Checked = value;
				// Both buttons are set explicitly because unchecking All does not check Range by
				// itself.
				pageRangeRB.Checked = !value;
			}
		}

		[Category("Range Info"), Description("The starting page number shown in the From: box.")]
		public int StartPage {
			get {
				int start = 0;

				// Convert.ToInt32 throws on text such as "abc" or on overflow, so the getter then
				// reports MinStartPage instead.
				try {
					start = Convert.ToInt32(pageRangeStartEdit.Text);
				}
				catch (Exception) {
					start = MinStartPage;
				}
                return start;
			}

			set {
				// The check uses the current EndPage, so set the end first. For example, with
				// MinStartPage 1 and EndPage 10, setting 12 writes "1". The write also checks the
				// Range button.
				if (value >= MinStartPage && value <= this.EndPage)
					pageRangeStartEdit.Text = Convert.ToString(value);
				else
					pageRangeStartEdit.Text = Convert.ToString(MinStartPage);
			}
		}

		[Category("Range Info"), Description("The ending page number shown in the To: box.")]
		public int EndPage {
			get {
				int end = 0;

				try {
					end = Convert.ToInt32(pageRangeEndEdit.Text);
				}
				catch (Exception) {
					end = MaxEndPage;
				}

				return end;
			}

			set {
				// The check uses the current StartPage. For example, with StartPage 5 and
				// MaxEndPage 20, setting 3 writes "20".
				if (value >= StartPage && value <= MaxEndPage)
					pageRangeEndEdit.Text = Convert.ToString(value);
				else
					pageRangeEndEdit.Text = Convert.ToString(MaxEndPage);
			}
		}

		[Category("Range Controls"), Description("The \"All\" Radio Button")]
		public System.Windows.Forms.RadioButton AllPagesRadioButton {
			get { return allPagesRB; }
		}

		[Category("Range Controls"), Description("The \"Range\" Radio Button")]
		public System.Windows.Forms.RadioButton PageRangeRadioButton {
			get { return pageRangeRB; }
		}

		[Category("Range Controls"), Description("The \"Range End\" Edit Control")]
		public System.Windows.Forms.TextBox RangeEndEdit {
			get { return pageRangeEndEdit; }
		}

		[Category("Range Controls"), Description("The \"Range Start\" Edit Control")]
		public System.Windows.Forms.TextBox RangeStartEdit {
			get { return pageRangeStartEdit; }
		}

		[Category("Range Controls"), Description("The \"Range To:\" Label")]
		public System.Windows.Forms.Label RangeToLabel {
			get { return pageRangeToLbl; }
		}


		/// <summary>
		/// components is never assigned by the designer code, so the null check guards the Dispose
		/// call.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent() 
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageRangeUI));
			this.pageRangeCtrlPanel = new System.Windows.Forms.Panel();
			this.pageRangeEndEdit = new System.Windows.Forms.TextBox();
			this.pageRangeStartEdit = new System.Windows.Forms.TextBox();
			this.pageRangeToLbl = new System.Windows.Forms.Label();
			this.pageRangeRB = new System.Windows.Forms.RadioButton();
			this.allPagesRB = new System.Windows.Forms.RadioButton();
			this.pageRangeCtrlPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// pageRangeCtrlPanel
			// 
			this.pageRangeCtrlPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																							 this.pageRangeEndEdit,
																							 this.pageRangeStartEdit,
																							 this.pageRangeToLbl,
																							 this.pageRangeRB,
																							 this.allPagesRB});
			resources.ApplyResources(this.pageRangeCtrlPanel, "pageRangeCtrlPanel");
			this.pageRangeCtrlPanel.Name = "pageRangeCtrlPanel";
			// 
			// pageRangeEndEdit
			// 
			resources.ApplyResources(this.pageRangeEndEdit, "pageRangeEndEdit");
			this.pageRangeEndEdit.Name = "pageRangeEndEdit";
			this.pageRangeEndEdit.TextChanged += new System.EventHandler(this.pageRangeEndEdit_TextChanged);
			this.pageRangeEndEdit.Validating += new System.ComponentModel.CancelEventHandler(this.pageRangeEndEdit_Validating);
			this.pageRangeEndEdit.Validated += new System.EventHandler(this.pageRangeEndEdit_Validated);
			// 
			// pageRangeStartEdit
			// 
			resources.ApplyResources(this.pageRangeStartEdit, "pageRangeStartEdit");
			this.pageRangeStartEdit.Name = "pageRangeStartEdit";
			this.pageRangeStartEdit.TextChanged += new System.EventHandler(this.pageRangeStartEdit_TextChanged);
			this.pageRangeStartEdit.Validating += new System.ComponentModel.CancelEventHandler(this.pageRangeStartEdit_Validating);
			this.pageRangeStartEdit.Validated += new System.EventHandler(this.pageRangeStartEdit_Validated);
			// 
			// pageRangeToLbl
			// 
			resources.ApplyResources(this.pageRangeToLbl, "pageRangeToLbl");
			this.pageRangeToLbl.Name = "pageRangeToLbl";
			// 
			// pageRangeRB
			// 
			resources.ApplyResources(this.pageRangeRB, "pageRangeRB");
			this.pageRangeRB.Name = "pageRangeRB";
			// 
			// allPagesRB
			// 
			this.allPagesRB.Checked = true;
			resources.ApplyResources(this.allPagesRB, "allPagesRB");
			this.allPagesRB.Name = "allPagesRB";
			this.allPagesRB.TabStop = true;
			// 
			// PageRangeUI
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pageRangeCtrlPanel});
			this.Name = "PageRangeUI";
			this.pageRangeCtrlPanel.ResumeLayout(false);
			this.pageRangeCtrlPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private void pageRangeStartEdit_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int start = 0;
			// This is the value from the opposite side of the range...the end
			int beginning = EndPage; 

			try {
				start = Convert.ToInt32(pageRangeStartEdit.Text);
			}
			catch(Exception){
				// Setting Cancel keeps focus in the box, and Validated is not raised.
				e.Cancel = true;
				this.pageRangeStartEdit.Text = Convert.ToString(MinStartPage);
				return;
			}
			// For example, with MinStartPage 1 and EndPage 10, typing 0 or 11 resets the box to
			// "1".
			if(start < MinStartPage || beginning < start) {
				e.Cancel = true;
				this.pageRangeStartEdit.Text = Convert.ToString(MinStartPage);
			}
		}

		private void pageRangeEndEdit_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int end = 0;
			// This is the value from the opposite side of the range...the beginning
			int ending = StartPage;

			try {
				end = Convert.ToInt32(pageRangeEndEdit.Text);
			}
			catch(Exception){
				e.Cancel = true;
				this.pageRangeEndEdit.Text = Convert.ToString(MaxEndPage);
				return;
			}
			// For example, with MaxEndPage 20 and StartPage 5, typing 3 or 25 resets the box to
			// "20".
			if(end > MaxEndPage || end < ending){
				e.Cancel = true;
				this.pageRangeEndEdit.Text = Convert.ToString(MaxEndPage);
			}
		}

		private void pageRangeStartEdit_Validated(object sender, System.EventArgs e)
		{
			// This runs only when validation was not cancelled.
			pageRangeRB.Checked = true;
		}

		private void pageRangeEndEdit_Validated(object sender, System.EventArgs e)
		{
			pageRangeRB.Checked = true;
		}

		private void pageRangeStartEdit_TextChanged(object sender, System.EventArgs e)
		{
			// This fires for writes from code as well, which is why the bound setters restore
			// RangeIsAll.
			pageRangeRB.Checked = true;
		}

		private void pageRangeEndEdit_TextChanged(object sender, System.EventArgs e)
		{
			pageRangeRB.Checked = true;
		}
	}
}
