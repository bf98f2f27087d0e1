using System;
using System.Drawing;
using System.Windows.Forms;

namespace dorviza.tableui
{
	public class TableRowDropEvent : EventArgs
	{
		private int m_dropRow;

		public TableRowDropEvent(int dropRow)
		{
			this.m_dropRow = dropRow;
		}

		// The row boundary the rows were dropped on: 0 is above the first row, NumRows below the
		// last.
		public int DropRow
		{
			get
			{
				return this.m_dropRow;
			}
		}
	}

	public class TableCellClickEvent : EventArgs
	{
		private int m_row;
		private int m_col;
		private MouseButtons m_button;
		private bool m_allowSelectionToChange = true;

		public TableCellClickEvent(int row, int col, MouseButtons button)
		{
			this.m_row = row;
			this.m_col = col;
			this.m_button = button;
		}

		public int Row
		{
			get
			{
				return this.m_row;
			}
		}

		public int Col
		{
			get
			{
				return this.m_col;
			}
		}

		public MouseButtons Button
		{
			get
			{
				return this.m_button;
			}
		}

		// A handler sets this to false to refuse the selection change the click would make.
		public bool AllowSelectionToChange
		{
			get
			{
				return this.m_allowSelectionToChange;
			}
			set
			{
				this.m_allowSelectionToChange = value;
			}
		}
	}

	/// <summary>
	/// The table a caller places: a header strip with the column names over a TableBodyPanel in a
	/// scrolling area. The body reports its selection, drop and click events here, and they are
	/// raised again with this panel as sender.
	/// </summary>
	public class TablePanel : UserControl
	{
		// How near the pointer must be to a column's right edge to drag it, and the narrowest
		// width a drag leaves.
		private const int kSizeGrabWidth = 3;
		private const int kMinColumnWidth = 8;

		private Panel headerPanel;
		private Panel scrollPanel;
		private TableBodyPanel tableBody;
		private int m_sizeCol = -1;

		public event EventHandler SelectedRowsChanged;
		public event EventHandler RowDragDrop;
		public event EventHandler CellClick;

		public TablePanel()
		{
			this.scrollPanel = new Panel();
			this.scrollPanel.Dock = DockStyle.Fill;
			this.scrollPanel.AutoScroll = true;
			this.tableBody = new TableBodyPanel();
			this.tableBody.Location = new Point(0, 0);
			this.tableBody.SetTablePanel(this);
			this.scrollPanel.Controls.Add(this.tableBody);
			this.scrollPanel.Scroll += new ScrollEventHandler(this.scrollPanel_Scroll);
			this.headerPanel = new Panel();
			this.headerPanel.Dock = DockStyle.Top;
			this.headerPanel.Height = this.tableBody.RowHeight;
			this.headerPanel.Paint += new PaintEventHandler(this.headerPanel_Paint);
			this.headerPanel.MouseDown += new MouseEventHandler(this.headerPanel_MouseDown);
			this.headerPanel.MouseMove += new MouseEventHandler(this.headerPanel_MouseMove);
			this.headerPanel.MouseUp += new MouseEventHandler(this.headerPanel_MouseUp);
			// The filling scroll area is added first so that the header docks above it.
			this.Controls.Add(this.scrollPanel);
			this.Controls.Add(this.headerPanel);
			this.Name = "TablePanel";
		}

		public TableBodyPanel TableBody
		{
			get
			{
				return this.tableBody;
			}
		}

		// The column whose right edge lies under x on the header and may be sized, or -1.
		private int SizableColumnAt(int x)
		{
			TableColumnList columnDefs = this.tableBody.ColumnDefs;
			if (columnDefs != null)
			{
				int right = this.scrollPanel.AutoScrollPosition.X;
				for (int col = 0; col < columnDefs.Count; col++)
				{
					right += columnDefs.GetColumnDef(col).Width();
					if (Math.Abs(x - right) <= kSizeGrabWidth && columnDefs.GetColumnDef(col).CanSize())
					{
						return col;
					}
				}
			}
			return -1;
		}

		private void headerPanel_Paint(object sender, PaintEventArgs e)
		{
			TableColumnList columnDefs = this.tableBody.ColumnDefs;
			if (columnDefs == null)
			{
				return;
			}
			// The header follows the body's horizontal scroll position.
			int x = this.scrollPanel.AutoScrollPosition.X;
			for (int col = 0; col < columnDefs.Count; col++)
			{
				TableColumnDef columnDef = columnDefs.GetColumnDef(col);
				Rectangle rect = new Rectangle(x, 0, columnDef.Width(), this.headerPanel.Height);
				ControlPaint.DrawButton(e.Graphics, rect, ButtonState.Normal);
				TextRenderer.DrawText(e.Graphics, columnDef.Name(), this.Font, rect, SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				x += columnDef.Width();
			}
		}

		private void headerPanel_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.m_sizeCol = this.SizableColumnAt(e.X);
				this.headerPanel.Capture = this.m_sizeCol != -1;
			}
		}

		private void headerPanel_MouseMove(object sender, MouseEventArgs e)
		{
			if (this.m_sizeCol == -1)
			{
				this.headerPanel.Cursor = this.SizableColumnAt(e.X) != -1 ? Cursors.VSplit : Cursors.Default;
				return;
			}
			TableColumnList columnDefs = this.tableBody.ColumnDefs;
			int left = columnDefs.GetColumnX(this.m_sizeCol) + this.scrollPanel.AutoScrollPosition.X;
			columnDefs.GetColumnDef(this.m_sizeCol).SetWidth(Math.Max(kMinColumnWidth, e.X - left));
			this.tableBody.CalcSize();
			this.tableBody.Invalidate();
			this.headerPanel.Invalidate();
		}

		private void headerPanel_MouseUp(object sender, MouseEventArgs e)
		{
			this.m_sizeCol = -1;
			this.headerPanel.Capture = false;
		}

		private void scrollPanel_Scroll(object sender, ScrollEventArgs e)
		{
			this.headerPanel.Invalidate();
		}

		public void FireSelectedRowsChanged()
		{
			if (this.SelectedRowsChanged != null)
			{
				this.SelectedRowsChanged(this, EventArgs.Empty);
			}
		}

		public void FireRowDragDrop(int dropRow)
		{
			if (this.RowDragDrop != null)
			{
				this.RowDragDrop(this, new TableRowDropEvent(dropRow));
			}
		}

		// Answers false when a handler refused the selection change.
		public bool FireCellClick(int row, int col, MouseButtons button)
		{
			TableCellClickEvent clickEvent = new TableCellClickEvent(row, col, button);
			if (this.CellClick != null)
			{
				this.CellClick(this, clickEvent);
			}
			return clickEvent.AllowSelectionToChange;
		}
	}
}
