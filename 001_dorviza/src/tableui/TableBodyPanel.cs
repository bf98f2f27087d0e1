/*
 * A Windows Forms control that paints the rows of a table and handles row selection, row
 * drag-and-drop, in-place text editing and column tooltips. Column geometry comes from a
 * TableColumnList, and each cell's text, image, bitmap or check state comes from a TableRowServer;
 * cells are painted only once both are set. A mouse press picks rows and may capture the mouse for
 * a drag. Moving then draws a reversible insertion line, and releasing erases it and reports the
 * drop row. Selection changes, cell clicks and drops go first to the TablePanel given to
 * SetTablePanel, if any, and are then raised as this control's own events. A timer ticking every
 * 100 ms counts down to showing a tooltip once the pointer rests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace dorviza.tableui
{
	public class TableBodyPanel : UserControl
	{
		/// <summary>
		/// Win32 stock cursor id for the north-south sizing arrow, shown while a row is being
		/// dragged.
		/// </summary>
		private const int IDC_SIZENS = 32645;

		/// <summary>
		/// Returns the cursor that was in place, which the drag code keeps so mouse-up can put it
		/// back.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern IntPtr SetCursor(IntPtr hCursor);

		/// <summary>
		/// With a zero instance handle and an integer id, this loads a system cursor.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "LoadCursorW")]
		private static extern IntPtr LoadCursor(IntPtr hInstance, IntPtr lpCursorName);

		private EventHandler m_SelectedRowsChangedEvent;
		private EventHandler m_CellClickEvent;
		private EventHandler m_RowDragDropEvent;
		private TableColumnList m_columnDefsP;
		private TableRowServer m_rowServerP;
		private Control m_tablePanelP;
		private int m_numRows = 0;
		/// <summary>
		/// Every pixel-to-row conversion divides by this, so it must stay above zero.
		/// </summary>
		private int m_rowHeight;
		/// <summary>
		/// With m_editCol, -1 means no edit is open; EndCellEdit stores text only when both are
		/// set.
		/// </summary>
		private int m_editRow = -1;
		private int m_editCol = -1;
		private bool m_multiSelect = false;
		/// <summary>
		/// Order matters: SelectedRow returns the first entry, and a Shift-click uses the last
		/// entry as its anchor.
		/// </summary>
		private List<int> m_selectedRows = new List<int>();
		/// <summary>
		/// Row pressed with a drag armed; -1 when no drag is pending.
		/// </summary>
		private int m_dragRow = -1;
		/// <summary>
		/// Boundary whose insertion line is currently on screen, or -1. The line is drawn
		/// reversibly, so drawing it again erases it.
		/// </summary>
		private int m_prevMouseRow = -1;
		private bool m_dragStarted = false;
		/// <summary>
		/// Cleared on each press and set by FireCellClick, so mouse-up knows whether the press
		/// already raised CellClick.
		/// </summary>
		private bool m_cellClickFired = false;
		private Point m_mouseDownPoint;
		private Color m_rowColor =  SystemColors.ControlLightLight;
		private Color m_rowColorAlternate = SystemColors.ControlLight;
		/// <summary>
		/// Highlight at alpha 76 of 255 (about 30%), so the selection overlay lets the row stripe
		/// show through.
		/// </summary>
		private Color m_rowColorSelected = Color.FromArgb(76, Color.FromKnownColor(KnownColor.Highlight));
		private bool m_alternateRowColor = true;
		private ToolTip m_ToolTip;
		private Timer m_ToolTipTimer;
		/// <summary>
		/// Milliseconds left before the tooltip shows; -1 means no tip is pending.
		/// </summary>
		private int m_ToolTipCountdown;
		/// <summary>
		/// Starts at -1 so the first mouse move always counts as movement.
		/// </summary>
		private int m_ToolTipLastMouseX;
		private int m_ToolTipLastMouseY;
		private string m_ToolTipText;
		/// <summary>
		/// Cursor saved when a drag is armed and restored on mouse-up.
		/// </summary>
		private IntPtr m_hPrevCur = IntPtr.Zero;
		private TextBox cellEditBox;
		private IContainer components;
		/// <summary>
		/// Row height is taken from a TextBox using this control's font, so a row fits the cell
		/// editor. If any step throws, the finally block disposes the half-built control. The
		/// tooltip timer starts here and runs for the control's lifetime.
		/// </summary>
		public TableBodyPanel()
			: base()
		{
			bool constructed = false;
			try
			{
				this.InitializeComponent();
				TextBox textBox = new TextBox();
				textBox.Font = this.Font;
				this.m_rowHeight = textBox.Height;
				// Together these three styles route all painting through OnPaintBackground and
				// OnPaint, drawn into a buffer to avoid flicker.
				this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
				this.SetStyle(ControlStyles.UserPaint, true);
				this.SetStyle(ControlStyles.DoubleBuffer, true);
				this.m_ToolTip = null;
				this.m_ToolTipTimer = new Timer();
				this.m_ToolTipTimer.Interval = 100;
				this.m_ToolTipTimer.Tick += new EventHandler(this.ToolTipTimerTick);
				this.m_ToolTipTimer.Start();
				this.m_ToolTipCountdown = -1;
				this.m_ToolTipText = "";
				this.m_ToolTipLastMouseX = -1;
				this.m_ToolTipLastMouseY = -1;
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Setting the columns resizes the control to their total width.
		/// </summary>
		public TableColumnList ColumnDefs
		{
			get
			{
				return this.m_columnDefsP;
			}
			set
			{
				this.m_columnDefsP = value;
				this.CalcSize();
				base.Invalidate();
			}
		}

		/// <summary>
		/// Only repaints; the size depends on the columns and the row count, not on the server.
		/// </summary>
		public TableRowServer RowServer
		{
			get
			{
				return this.m_rowServerP;
			}
			set
			{
				this.m_rowServerP = value;
				base.Invalidate();
			}
		}

		public int NumRows
		{
			get
			{
				return this.m_numRows;
			}
			set
			{
				this.m_numRows = value;
				this.CalcSize();
				this.Invalidate();
			}
		}

		public int RowHeight
		{
			get
			{
				return this.m_rowHeight;
			}
			set
			{
				this.m_rowHeight = value;
				this.CalcSize();
				this.Invalidate();
			}
		}

		/// <summary>
		/// The getter returns a copy. The setter keeps only in-range indices that are not already
		/// present, in the given order; in single-select mode only the first element is looked at.
		/// With NumRows 10, {5, 2, 5, 99} gives [5, 2] in multi-select and [5] in single-select,
		/// while {99, 2} in single-select gives nothing. Null clears the selection. The change
		/// event fires even when nothing differs.
		/// </summary>
		public int[] SelectedRows
		{
			get
			{
				return this.m_selectedRows.ToArray();
			}
			set
			{
				this.m_selectedRows.Clear();
				if (value != null)
				{
					int index;
					int index1 = 0;
					if (0 < value.Length)
					{
						do
						{
							index = value[index1];
							if (index >= 0 && index < this.m_numRows && !this.m_selectedRows.Contains(index))
							{
								this.m_selectedRows.Add(index);
							}
							if (!this.m_multiSelect)
							{
								break;
							}
							index1 = index1 + 1;
						} while (index1 < value.Length);
					}
				}
				this.FireSelectedRowsChanged();
				this.Invalidate();
			}
		}

		/// <summary>
		/// The setter clears the selection when given a value outside 0..NumRows-1, such as -1.
		/// </summary>
		public int SelectedRow
		{
			get
			{
				if (this.m_selectedRows.Count == 0)
				{
					return -1;
				}
				return this.m_selectedRows[0];
			}
			set
			{
				this.m_selectedRows.Clear();
				if (value >= 0 && value < this.m_numRows)
				{
					this.m_selectedRows.Add(value);
				}
				this.FireSelectedRowsChanged();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Whichever value is set, the selection is cut to its first entry. The event fires only if
		/// entries were removed.
		/// </summary>
		public bool MultiSelect
		{
			get
			{
				return this.m_multiSelect;
			}
			set
			{
				this.m_multiSelect = value;
				if (this.m_selectedRows.Count > 1)
				{
					do
					{
						this.m_selectedRows.RemoveAt(this.m_selectedRows.Count - 1);
					} while (this.m_selectedRows.Count > 1);
					this.FireSelectedRowsChanged();
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// None of the colour setters repaints; a new colour shows on the next paint.
		/// </summary>
		public Color RowColor
		{
			get
			{
				return this.m_rowColor;
			}
			set
			{
				this.m_rowColor = value;
			}
		}

		public Color RowColorAlternate
		{
			get
			{
				return this.m_rowColorAlternate;
			}
			set
			{
				this.m_rowColorAlternate = value;
			}
		}

		public Color RowColorSelected
		{
			get
			{
				return this.m_rowColorSelected;
			}
			set
			{
				this.m_rowColorSelected = value;
			}
		}

		public bool AlternateRowColor
		{
			get
			{
				return this.m_alternateRowColor;
			}
			set
			{
				this.m_alternateRowColor = value;
			}
		}

		/// <summary>
		/// The Synchronized accessors lock on the instance while the handler list is changed.
		/// </summary>
		public event EventHandler SelectedRowsChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_SelectedRowsChangedEvent = (EventHandler) Delegate.Combine(this.m_SelectedRowsChangedEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_SelectedRowsChangedEvent = (EventHandler) Delegate.Remove(this.m_SelectedRowsChangedEvent, value);
			}
		}

		/// <summary>
		/// The handler is read into a local once, so the null check and the call see the same
		/// delegate.
		/// </summary>
		protected void raise_SelectedRowsChanged(object sender, EventArgs e)
		{
			EventHandler handler = this.m_SelectedRowsChangedEvent;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		public event EventHandler CellClick
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_CellClickEvent = (EventHandler) Delegate.Combine(this.m_CellClickEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_CellClickEvent = (EventHandler) Delegate.Remove(this.m_CellClickEvent, value);
			}
		}

		protected void raise_CellClick(object sender, EventArgs e)
		{
			EventHandler handler = this.m_CellClickEvent;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		public event EventHandler RowDragDrop
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.m_RowDragDropEvent = (EventHandler) Delegate.Combine(this.m_RowDragDropEvent, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.m_RowDragDropEvent = (EventHandler) Delegate.Remove(this.m_RowDragDropEvent, value);
			}
		}

		protected void raise_RowDragDrop(object sender, EventArgs e)
		{
			EventHandler handler = this.m_RowDragDropEvent;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		/// <summary>
		/// Width is the columns' total width, or the current width if there are no columns; height
		/// is rows × row height, e.g. 12 rows of 20 px give 240.
		/// </summary>
		public void CalcSize()
		{
			int width = this.Width;
			TableColumnList columnDefs = this.m_columnDefsP;
			if (columnDefs != null)
			{
				width = columnDefs.GetTotalWidth();
			}
			this.ClientSize = new Size(width, this.m_rowHeight * this.m_numRows);
		}

		/// <summary>
		/// Returns an empty rectangle while no columns are set. For example, row 3 with a row
		/// height of 20 gives Y = 60.
		/// </summary>
		public Rectangle GetCellRect(int row, int col)
		{
			Rectangle rect = default(Rectangle);
			TableColumnList columnDefs = this.m_columnDefsP;
			if (columnDefs != null)
			{
				rect.X = columnDefs.GetColumnX(col);
				rect.Width = this.m_columnDefsP.GetColumnDef(col).Width();
				rect.Y = this.m_rowHeight * row;
				rect.Height = this.m_rowHeight;
			}
			return rect;
		}

		/// <summary>
		/// Needs a row server. The editor, a child of this control, is laid over the cell, filled
		/// with the cell text and focused, so that leaving it later commits the edit.
		/// </summary>
		public void StartCellEdit(int row, int col)
		{
			this.m_editRow = row;
			this.m_editCol = col;
			this.cellEditBox.Bounds = this.GetCellRect(row, col);
			this.cellEditBox.Text = this.m_rowServerP.GetCellText(row, col);
			this.cellEditBox.Visible = true;
			this.cellEditBox.SelectAll();
			this.cellEditBox.Focus();
		}

		/// <summary>
		/// The Fire methods cast this to TablePanel, so any control passed here must be one.
		/// </summary>
		public void SetTablePanel(Control panelP)
		{
			this.m_tablePanelP = panelP;
		}

		public bool IsRowSelected(int row)
		{
			return this.m_selectedRows.Contains(row);
		}

		/// <summary>
		/// Called only from Dispose(true).
		/// </summary>
		private void Dispose_UserControl()
		{
			// The tooltip timer and a shown tooltip are not in components; left running the timer
			// would tick into the disposed control.
			this.m_ToolTipTimer.Dispose();
			if (this.m_ToolTip != null)
			{
				this.m_ToolTip.Dispose();
			}
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		/// <summary>
		/// Stripes fill the whole height, even below the last row. Even rows use RowColor and odd
		/// rows use RowColorAlternate. The +1 covers a partly visible last row: height 95 with rows
		/// of 20 gives 5 stripes, the last spanning 80–100. Selected rows get the translucent
		/// overlay on top.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			int width = this.ClientRectangle.Width;
			Brush[] brushes = new Brush[3];
			brushes[0] = new SolidBrush(this.m_rowColor);
			brushes[1] = new SolidBrush(this.m_rowColorAlternate);
			brushes[2] = new SolidBrush(this.m_rowColorSelected);
			int visibleRows = this.Height / this.m_rowHeight + 1;
			for (int row = 0; row < visibleRows; row++)
			{
				Brush rowBrush;
				if (this.m_alternateRowColor)
				{
					rowBrush = brushes[row & 1];
				}
				else
				{
					rowBrush = brushes[0];
				}
				graphics.FillRectangle(rowBrush, 0, this.m_rowHeight * row, width, this.m_rowHeight);
				if (this.m_selectedRows.Contains(row))
				{
					graphics.FillRectangle(brushes[2], 0, this.m_rowHeight * row, width, this.m_rowHeight);
				}
			}
			for (int i = 0; i < 3; i++)
			{
				if (brushes[i] != null)
				{
					brushes[i].Dispose();
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			TableColumnList columnDefs = this.m_columnDefsP;
			if (columnDefs != null && this.m_rowServerP != null)
			{
				// Only the rows that the clip rectangle touches are drawn, and never past NumRows.
				int firstRow = e.ClipRectangle.Top / this.m_rowHeight;
				// Example: clip from 45 to 130, rows of 20, NumRows 5 gives rows 2 through min(4,
				// 6) = 4.
				int lastRow = Math.Min(this.m_numRows - 1, e.ClipRectangle.Bottom / this.m_rowHeight);
				for (int row = firstRow; row <= lastRow; row++)
				{
					for (int col = 0; col < columnDefs.Count; col++)
					{
						this.DrawCell(e.Graphics, row, col);
					}
				}
			}
			base.OnPaint(e);
		}

		/// <summary>
		/// Unsafe because the row server receives pointers. If the server draws a cell itself, that
		/// takes priority; otherwise the column type chooses the drawing. A type not matched here
		/// leaves only the background.
		/// </summary>
		private unsafe void DrawCell(Graphics graphics, int row, int col)
		{
			Rectangle cellRect = this.GetCellRect(row, col);
			RectangleF cellRectF = cellRect;
			// The row server may draw any cell itself; true means it did.
			if (this.m_rowServerP.CustomDrawCell(graphics, &cellRectF, row, col))
			{
				return;
			}
			TableColumnDef columnDef = this.m_columnDefsP.GetColumnDef(col);
			uint colType = columnDef.GetType();
			if (colType == TableColumnDef.kColType_Text)
			{
				// Text is kept to one line, centred vertically and cut with an ellipsis; it is
				// left-aligned unless the column asks for centre or right.
				StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
				format.LineAlignment = StringAlignment.Center;
				format.Trimming = StringTrimming.EllipsisCharacter;
				int textAlign = columnDef.GetTextAlign();
				if (textAlign == TableColumnDef.kTextAlign_Center)
				{
					format.Alignment = StringAlignment.Center;
				}
				else if (textAlign == TableColumnDef.kTextAlign_Right)
				{
					format.Alignment = StringAlignment.Far;
				}
				graphics.DrawString(this.m_rowServerP.GetCellText(row, col), this.Font, SystemBrushes.ControlText, cellRectF, format);
				format.Dispose();
			}
			else if (colType == TableColumnDef.kColType_Image)
			{
				this.DrawCellImage(graphics, cellRect, this.m_rowServerP.GetCellImage(row, col));
			}
			else if (colType == TableColumnDef.kColType_HBITMAP)
			{
				// The row server writes a bitmap handle through the pointer.
				IntPtr hBitmap = IntPtr.Zero;
				// Drawn only when the server returns true and a non-zero handle.
				if (this.m_rowServerP.GetCellBitmap(row, col, &hBitmap) && hBitmap != IntPtr.Zero)
				{
					using (Image image = Image.FromHbitmap(hBitmap))
					{
						this.DrawCellImage(graphics, cellRect, image);
					}
				}
			}
			else if (colType == TableColumnDef.kColType_CheckBox || colType == TableColumnDef.kColType_RadioBtn)
			{
				// The box is at most 13 px square and centred: a 60×20 cell gives side 13 at X+23,
				// Y+3.
				int side = Math.Min(13, Math.Min(cellRect.Width, cellRect.Height));
				Rectangle box = new Rectangle(cellRect.X + (cellRect.Width - side) / 2, cellRect.Y + (cellRect.Height - side) / 2, side, side);
				ButtonState state = this.m_rowServerP.IsCellChecked(row, col) ? ButtonState.Checked : ButtonState.Normal;
				if (colType == TableColumnDef.kColType_CheckBox)
				{
					ControlPaint.DrawCheckBox(graphics, box, state);
				}
				else
				{
					ControlPaint.DrawRadioButton(graphics, box, state);
				}
			}
		}

		// Images are drawn centred in the cell at their own size.
		private void DrawCellImage(Graphics graphics, Rectangle cellRect, Image image)
		{
			if (image != null)
			{
				graphics.DrawImage(image, cellRect.X + (cellRect.Width - image.Width) / 2, cellRect.Y + (cellRect.Height - image.Height) / 2, image.Width, image.Height);
			}
		}

		/// <summary>
		/// Every press clears the drag state and commits any open edit. A single click handles
		/// selection and may arm a drag; a double-click may open the editor.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.m_dragRow = -1;
			this.m_dragStarted = false;
			this.m_cellClickFired = false;
			this.m_mouseDownPoint = e.Location;
			this.Capture = false;
			TableColumnList columnDefs = this.m_columnDefsP;
			if (columnDefs == null)
			{
				return;
			}
			int col = columnDefs.XToCol(e.X);
			// A click below the last row gives a row ≥ NumRows; each branch checks this before
			// adding.
			int row = e.Y / this.m_rowHeight;
			if (this.m_editRow != -1 && this.m_editCol != -1)
			{
				this.EndCellEdit();
			}
			if (e.Clicks == 1)
			{
				bool allowDrag = true;
				if (this.m_multiSelect)
				{
					bool leftButton = e.Button == MouseButtons.Left;
					if (leftButton && ModifierKeys == Keys.Control)
					{
						// Ctrl toggles one row and clears nothing; neither this branch nor the
						// Shift branch below starts a drag. Rows past the last one are never added.
						if (this.m_selectedRows.Contains(row))
						{
							this.m_selectedRows.Remove(row);
						}
						else if (row < this.m_numRows)
						{
							this.m_selectedRows.Add(row);
						}
						this.FireSelectedRowsChanged();
						allowDrag = false;
					}
					else if (leftButton && ModifierKeys == Keys.Shift)
					{
						if (this.m_selectedRows.Count == 0)
						{
							if (row < this.m_numRows)
							{
								this.m_selectedRows.Add(row);
							}
						}
						else
						{
							// The range runs from the anchor to the clicked row inclusive, in
							// either direction. From [2, 7], Shift-clicking row 4 gives [7, 6, 5,
							// 4], so the next Shift-click anchors on 4.
							int anchorRow = this.m_selectedRows[this.m_selectedRows.Count - 1];
							int step = row >= anchorRow ? 1 : -1;
							this.m_selectedRows.Clear();
							for (int i = anchorRow; i != row + step; i += step)
							{
								if (i < this.m_numRows)
								{
									this.m_selectedRows.Add(i);
								}
							}
						}
						this.FireSelectedRowsChanged();
						allowDrag = false;
					}
					else if (!this.m_selectedRows.Contains(row))
					{
						if (this.FireCellClick(row, col, e.Button))
						{
							this.SelectedRow = row;
						}
						else
						{
							allowDrag = false;
						}
					}
				}
				else
				{
					// In single-select mode the row is selected before CellClick, so a veto only
					// stops the drag.
					this.SelectedRow = row;
					if (!this.FireCellClick(row, col, e.Button))
					{
						allowDrag = false;
					}
				}
				this.Invalidate();
				// This only arms a drag; OnMouseMove starts it once the pointer moves 3 px.
				if (allowDrag && e.Button != MouseButtons.Right)
				{
					this.m_dragRow = row;
					this.m_prevMouseRow = -1;
					this.Capture = true;
					this.m_hPrevCur = SetCursor(LoadCursor(IntPtr.Zero, new IntPtr(IDC_SIZENS)));
				}
			}
			else if (e.Clicks == 2 && e.Button != MouseButtons.Right && col != -1 && row < this.m_numRows)
			{
				TableColumnDef columnDef = this.m_columnDefsP.GetColumnDef(col);
				// Only text columns that allow editing open the editor on a double-click.
				if (columnDef.GetType() == TableColumnDef.kColType_Text && columnDef.CanEdit())
				{
					this.StartCellEdit(row, col);
				}
			}
		}

		/// <summary>
		/// Does nothing unless a drag was armed and the mouse is still captured.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			int clickRow = e.Y / this.m_rowHeight;
			TableColumnList columnDefs = this.m_columnDefsP;
			int col = columnDefs != null ? columnDefs.XToCol(e.X) : -1;
			if (this.Capture && this.m_dragRow != -1)
			{
				if (this.m_dragStarted)
				{
					if (this.m_prevMouseRow != -1)
					{
						this.DrawInsertLine(this.m_prevMouseRow);
						this.m_prevMouseRow = -1;
					}
					// Rounds to the nearest row boundary: with rows of 20, Y=47 gives 2 and Y=55
					// gives 3. The result is compared with the dragged row before being clamped to
					// 0..NumRows.
					int dropRow = (int)((float)e.Y / this.m_rowHeight + 0.5);
					if (this.m_dragRow != dropRow)
					{
						if (dropRow < 0)
						{
							dropRow = 0;
						}
						if (dropRow > this.m_numRows)
						{
							dropRow = this.m_numRows;
						}
						this.FireRowDragDrop(dropRow);
					}
				}
				// A press that raised no CellClick, on a row already selected in multi-select mode,
				// raises it on release, so that each click raises it once.
				else if (!this.m_cellClickFired && e.Button == MouseButtons.Left && clickRow == this.m_dragRow && this.m_selectedRows.Contains(clickRow) && this.m_columnDefsP != null && this.FireCellClick(clickRow, col, e.Button))
				{
					this.SelectedRow = clickRow;
				}
				// Ends the drag whatever happened above, and restores the cursor saved on the
				// press.
				this.Capture = false;
				this.m_dragRow = -1;
				this.m_dragStarted = false;
				SetCursor(this.m_hPrevCur);
				this.Invalidate();
			}
		}

		/// <summary>
		/// Any real movement closes a shown tip and restarts the countdown. The tip text comes from
		/// the column, not the cell.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (e.X != this.m_ToolTipLastMouseX || e.Y != this.m_ToolTipLastMouseY)
			{
				this.m_ToolTipLastMouseX = e.X;
				this.m_ToolTipLastMouseY = e.Y;
				this.m_ToolTipText = "";
				TableColumnList columnDefs = this.m_columnDefsP;
				if (columnDefs != null)
				{
					int col = columnDefs.XToCol(e.X);
					if (e.Y / this.m_rowHeight != -1 && col != -1)
					{
						TableColumnDef columnDef = this.m_columnDefsP.GetColumnDef(col);
						if (columnDef != null)
						{
							this.m_ToolTipText = columnDef.ToolTip();
						}
					}
				}
				if (this.m_ToolTip != null)
				{
					this.m_ToolTip.Hide(this);
					if (this.m_ToolTip != null)
					{
						this.m_ToolTip.Dispose();
					}
					this.m_ToolTip = null;
				}
				if (this.m_ToolTipText == "")
				{
					this.m_ToolTipCountdown = -1;
				}
				else
				{
					// At 100 ms per tick, 250 reaches zero on the third tick (150, 50, -50), so
					// the tip shows about 300 ms after the pointer rests.
					this.m_ToolTipCountdown = 250;
				}
			}
			if (this.Capture && this.m_dragRow != -1)
			{
				Point location = e.Location;
				// Distance is |dx| + |dy| from the press point; 3 px or more starts the drag, and
				// once started it stays started.
				int distance = Math.Abs(location.Y - this.m_mouseDownPoint.Y) + Math.Abs(location.X - this.m_mouseDownPoint.X);
				if (this.m_dragStarted || distance >= 3)
				{
					this.m_dragStarted = true;
					// The old line is erased by drawing it again before the new one is drawn.
					if (this.m_prevMouseRow != -1)
					{
						this.DrawInsertLine(this.m_prevMouseRow);
						this.m_prevMouseRow = -1;
					}
					int insertRow = (int)((float)e.Y / this.m_rowHeight + 0.5);
					// Lines are drawn only for boundaries 0..NumRows; elsewhere none stays on
					// screen.
					if (insertRow >= 0 && insertRow <= this.m_numRows)
					{
						this.m_prevMouseRow = insertRow;
						this.DrawInsertLine(insertRow);
					}
				}
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Closes any shown tip and cancels a pending one.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			if (this.m_ToolTip != null)
			{
				this.m_ToolTip.Hide(this);
				if (this.m_ToolTip != null)
				{
					this.m_ToolTip.Dispose();
				}
				this.m_ToolTip = null;
			}
			this.m_ToolTipCountdown = -1;
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Esc discards the edit and Enter commits it; Handled keeps the TextBox from processing
		/// the key itself.
		/// </summary>
		private void cellEditBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\u001b')
			{
				this.CancelCellEdit();
				e.Handled = true;
			}
			else if (e.KeyChar == '\r')
			{
				this.EndCellEdit();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Losing focus commits the edit.
		/// </summary>
		private void cellEditBox_Leave(object sender, EventArgs e)
		{
			this.EndCellEdit();
		}

		private void CancelCellEdit()
		{
			// The edit is closed before the editor is hidden: hiding the focused box raises its
			// Leave, which must find no edit open to store.
			this.m_editCol = -1;
			this.m_editRow = -1;
			this.cellEditBox.Visible = false;
			// Focus returns to the table body.
			this.Focus();
		}

		private void EndCellEdit()
		{
			// The text is written back through the row server first, and only then is the edit
			// state reset. The hidden editor may keep the focus, so it stores only while an edit
			// is open.
			string textEdit = this.cellEditBox.Text;
			if (this.m_editRow != -1 && this.m_editCol != -1)
			{
				this.m_rowServerP.SetCellText(this.m_editRow, this.m_editCol, textEdit);
			}
			this.CancelCellEdit();
		}

		/// <summary>
		/// The owning panel is told first, then this control's own handlers.
		/// </summary>
		private void FireSelectedRowsChanged()
		{
			if (this.m_tablePanelP != null)
			{
				((TablePanel)this.m_tablePanelP).FireSelectedRowsChanged();
			}
			this.raise_SelectedRowsChanged(this, EventArgs.Empty);
		}

		private void FireRowDragDrop(int dropRow)
		{
			if (this.m_tablePanelP != null)
			{
				((TablePanel)this.m_tablePanelP).FireRowDragDrop(dropRow);
			}
			// The event args carry the drop row, a boundary from 0 to NumRows.
			this.raise_RowDragDrop(this, new TableRowDropEvent(dropRow));
		}

		/// <summary>
		/// Draws reversibly, in screen coordinates, a horizontal line at the top of the given row,
		/// from x=2 to width-2, with a 2 px arrowhead at each end. A second call with the same row
		/// erases it; e.g. row 3 with rows of 20 draws at y=60.
		/// </summary>
		private void DrawInsertLine(int row)
		{
			int y = this.m_rowHeight * row;
			int width = this.ClientRectangle.Width;
			int right = width - 2;
			ControlPaint.DrawReversibleLine(this.PointToScreen(new Point(0, y - 2)), this.PointToScreen(new Point(2, y)), Color.White);
			ControlPaint.DrawReversibleLine(this.PointToScreen(new Point(0, y + 2)), this.PointToScreen(new Point(2, y)), Color.White);
			ControlPaint.DrawReversibleLine(this.PointToScreen(new Point(2, y)), this.PointToScreen(new Point(right, y)), Color.White);
			ControlPaint.DrawReversibleLine(this.PointToScreen(new Point(width, y + 2)), this.PointToScreen(new Point(right, y)), Color.White);
			ControlPaint.DrawReversibleLine(this.PointToScreen(new Point(width, y - 2)), this.PointToScreen(new Point(right, y)), Color.White);
		}

		/// <summary>
		/// Returns true only if the panel and every handler allow the selection to change; any
		/// handler can clear AllowSelectionToChange. It also records that CellClick was raised for
		/// this press.
		/// </summary>
		private bool FireCellClick(int row, int col, MouseButtons button)
		{
			bool allowSelection = true;
			this.m_cellClickFired = true;
			if (this.m_tablePanelP != null)
			{
				if (!((TablePanel)this.m_tablePanelP).FireCellClick(row, col, button))
				{
					allowSelection = false;
				}
			}
			TableCellClickEvent clickEvent = new TableCellClickEvent(row, col, button);
			this.raise_CellClick(this, clickEvent);
			if (!clickEvent.AllowSelectionToChange)
			{
				allowSelection = false;
			}
			return allowSelection;
		}

		/// <summary>
		/// Takes 100 ms off per tick and shows the tip when the countdown runs out.
		/// </summary>
		private void ToolTipTimerTick(object sender, EventArgs e)
		{
			if (this.m_ToolTipCountdown != -1)
			{
				this.m_ToolTipCountdown -= 100;
				if (this.m_ToolTipCountdown <= 0)
				{
					this.m_ToolTipCountdown = -1;
					this.m_ToolTip = new ToolTip();
					// The countdown has already done the waiting, so the tip is shown almost at
					// once.
					this.m_ToolTip.InitialDelay = 1;
					// Shown below the pointer: a tip under it would take the mouse from the body,
					// whose MouseLeave closes the tip again.
					this.m_ToolTip.Show(this.m_ToolTipText, this, this.m_ToolTipLastMouseX, this.m_ToolTipLastMouseY + SystemInformation.CursorSize.Height);
				}
			}
		}

		/// <summary>
		/// Builds the editor from resources as a child of this control, so its bounds are in cell
		/// coordinates. Its KeyPress and Leave handlers cancel or commit edits.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TableBodyPanel));
			this.cellEditBox = new TextBox();
			this.SuspendLayout();
			resources.ApplyResources(this.cellEditBox, "cellEditBox");
			this.cellEditBox.Name = "cellEditBox";
			this.cellEditBox.KeyPress += new KeyPressEventHandler(this.cellEditBox_KeyPress);
			this.cellEditBox.Leave += new EventHandler(this.cellEditBox_Leave);
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.cellEditBox);
			this.Name = "TableBodyPanel";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// With disposing true, the timer, the tooltip and the components are released, and the
		/// base dispose still runs if that throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.Dispose_UserControl();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}

}
