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
	/// The table a caller places: a TableBodyPanel in a scrolling area. The body reports its
	/// selection, drop and click events here, and they are raised again with this panel as sender.
	/// </summary>
	public class TablePanel : UserControl
	{
		private Panel scrollPanel;
		private TableBodyPanel tableBody;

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
			this.Controls.Add(this.scrollPanel);
			this.Name = "TablePanel";
		}

		public TableBodyPanel TableBody
		{
			get
			{
				return this.tableBody;
			}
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
