/*
 * Tests TablePanel and its TableBodyPanel fed by a row server, covering painting, selection,
 * editing, row dragging, tool tips and column geometry. The four columns are 60, 30, 30 and 30
 * wide, so they span x 0-60, 60-90, 90-120 and 120-150. With rows 20 high, Click presses and
 * releases at the middle of a row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using dorviza.tableui;
using Xunit;

namespace Dorviza.Tests
{
	public class TableTests
	{
		// Four rows: a text column (row n reads "rn"), an image, a bitmap handle and a check box
		// checked on even rows.
		class Rows : TableRowServer
		{
			/// <summary>
			/// SetCellText records each store as "row,col=text", so tests can check which edits
			/// were written back.
			/// </summary>
			public List<string> Stored = new List<string>();
			Bitmap red = Fill(Color.Red), blue = Fill(Color.Blue);

			static Bitmap Fill(Color color)
			{
				Bitmap bitmap = new Bitmap(8, 8);
				using (Graphics g = Graphics.FromImage(bitmap))
					g.Clear(color);
				return bitmap;
			}

			public string GetCellText(int row, int col) { return "r" + row; }
			public void SetCellText(int row, int col, string text) { Stored.Add(row + "," + col + "=" + text); }
			public Image GetCellImage(int row, int col) { return red; }
			/// <summary>
			/// Stores a new HBITMAP made from the blue bitmap where bmpP points.
			/// </summary>
			public unsafe bool GetCellBitmap(int row, int col, void* bmpP) { *(IntPtr*)bmpP = blue.GetHbitmap(); return true; }
			/// <summary>
			/// Returning false leaves every cell to the table's own drawing.
			/// </summary>
			public unsafe bool CustomDrawCell(Graphics grP, RectangleF* cellRect, int row, int col) { return false; }
			public bool IsCellChecked(int row, int col) { return row % 2 == 0; }
		}

		Rows rows = new Rows();
		TablePanel table = new TablePanel();
		TableBodyPanel body;
		TableColumnList columns = new TableColumnList();

		public TableTests()
		{
			body = table.TableBody;
			table.Size = new Size(400, 300);
			columns.AddColumn(new SimpleColumnDef("Name", "The name", (int)TableColumnDef.kColType_Text, 60));
			columns.AddColumn(new SimpleColumnDef("Image", "", (int)TableColumnDef.kColType_Image, 30));
			columns.AddColumn(new SimpleColumnDef("Bitmap", "", (int)TableColumnDef.kColType_HBITMAP, 30));
			columns.AddColumn(new SimpleColumnDef("Done", "", (int)TableColumnDef.kColType_CheckBox, 30));
			body.RowHeight = 20;
			body.ColumnDefs = columns;
			body.RowServer = rows;
			body.NumRows = 4;
		}

		void Click(int row, int x = 10, int clicks = 1)
		{
			Ui.Mouse(body, "OnMouseDown", MouseButtons.Left, clicks, x, row * 20 + 10);
			Ui.Mouse(body, "OnMouseUp", MouseButtons.Left, clicks, x, row * 20 + 10);
		}

		[Fact]
		public void ShowDrawsTheServersCellsOnAlternatingStripes()
		{
			using (Ui.Show(table))
			using (Bitmap bitmap = new Bitmap(body.Width, body.Height))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				PaintEventArgs paint = new PaintEventArgs(g, new Rectangle(0, 0, body.Width, body.Height));
				// Paints into an offscreen bitmap, so pixels can be read at known points.
				Ui.Call(body, "OnPaintBackground", paint);
				Ui.Call(body, "OnPaint", paint);
				Func<int, int, int, int, int> dark = (x0, y0, w, h) =>
				{
					int count = 0;
					for (int x = x0; x < x0 + w; x++)
						for (int y = y0; y < y0 + h; y++)
							if (bitmap.GetPixel(x, y).GetBrightness() < 0.4) count++;
					return count;
				};
				// Row 0 uses RowColor and row 1 RowColorAlternate at x 58, inside the text column
				// but past its text.
				Assert.Equal(body.RowColor.ToArgb(), bitmap.GetPixel(58, 2).ToArgb());
				Assert.Equal(body.RowColorAlternate.ToArgb(), bitmap.GetPixel(58, 22).ToArgb());
				Assert.True(dark(0, 0, 30, 20) > 0);
				// The image column shows red in row 0 and the bitmap column shows blue in row 1.
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(75, 10).ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(105, 30).ToArgb());
				// Row 0 is checked and row 1 is not, so the check box in row 0 has more dark
				// pixels.
				Assert.True(dark(130, 4, 10, 12) > dark(130, 24, 10, 12));
			}
		}

		[Fact]
		public void SelectWithClicksCtrlAndShift()
		{
			int bodyEvents = 0, tableEvents = 0;
			body.SelectedRowsChanged += (s, e) => bodyEvents++;
			table.SelectedRowsChanged += (s, e) => tableEvents++;
			using (Ui.Show(table))
			{
				Click(1);
				Assert.Equal(new[] { 1 }, body.SelectedRows);
				// The table raises its event once for each body event.
				Assert.True(bodyEvents > 0 && tableEvents == bodyEvents);
				body.MultiSelect = true;
				// Ctrl toggles rows 3 and 1, which leaves only 3.
				Ui.Hold("ctrl", () => { Click(3); Click(1); });
				Assert.Equal(new[] { 3 }, body.SelectedRows);
				// Shift spans from the anchor 3 to the clicked row 0, listed from the anchor.
				Ui.Hold("shift", () => Click(0));
				Assert.Equal(new[] { 3, 2, 1, 0 }, body.SelectedRows);
				body.SelectedRow = 1;
				Ui.Hold("shift", () => Click(3));
				Assert.Equal(new[] { 1, 2, 3 }, body.SelectedRows);
			}
		}

		/// <summary>
		/// The second handler refuses any selection change on row 2; the first still sees each
		/// click.
		/// </summary>
		[Fact]
		public void CellClickHandlerCanRefuseTheSelection()
		{
			List<int> clicked = new List<int>();
			body.MultiSelect = true;
			table.CellClick += (s, e) => clicked.Add(((TableCellClickEvent)e).Row);
			table.CellClick += (s, e) => ((TableCellClickEvent)e).AllowSelectionToChange = ((TableCellClickEvent)e).Row != 2;
			using (Ui.Show(table))
			{
				Click(1);
				Click(2);
				Assert.Equal(new[] { 1 }, body.SelectedRows);
				// A plain click on an already selected row still reduces the selection to that
				// row.
				body.SelectedRows = new[] { 1, 3 };
				Click(3);
				Assert.Equal(new[] { 3 }, body.SelectedRows);
				Assert.Equal(new[] { 1, 2, 3 }, clicked);
			}
		}

		[Fact]
		public void ClicksPastTheLastColumnOrRowReachNoMissingCell()
		{
			using (Ui.Show(table))
			{
				// The body is larger than its rows and columns, so clicks can land where no cell
				// is.
				body.Size = new Size(300, 200);
				// A double click past the last column (x 200 > 150) and one past the last row (row
				// 6 of 4) open no editor.
				Click(0, 200, 2);
				Click(6, 10, 2);
				Assert.False(body.Controls[0].Visible);
				body.MultiSelect = true;
				body.SelectedRow = 2;
				Ui.Hold("ctrl", () => Click(6));
				Assert.Equal(new[] { 2 }, body.SelectedRows);
				// Ctrl on a missing row changes nothing, but Shift spans from row 2 to the last
				// row, 3.
				Ui.Hold("shift", () => Click(6));
				Assert.Equal(new[] { 2, 3 }, body.SelectedRows);
			}
		}

		[Fact]
		public void EditStoresOnEnterAndOnClickElsewhereButNotAfterEscape()
		{
			TextBox editor = (TextBox)body.Controls[0];
			using (Ui.Show(table))
			{
				// A double click opens the editor on the cell's own text.
				Click(2, 10, 2);
				Assert.True(editor.Visible);
				Assert.Equal("r2", editor.Text);
				editor.Text = "new";
				Ui.Call(editor, "OnKeyPress", new KeyPressEventArgs('\r'));
				Assert.False(editor.Visible);
				Assert.Equal(new[] { "2,0=new" }, rows.Stored);

				Click(1, 10, 2);
				Assert.True(editor.Focused);
				editor.Text = "dropped";
				// Escape hides the editor without storing, and the click after it stores nothing.
				Ui.Call(editor, "OnKeyPress", new KeyPressEventArgs('\u001b'));
				Ui.Pump();
				Assert.False(editor.Visible);
				Click(3);
				Assert.Equal(new[] { "2,0=new" }, rows.Stored);

				Click(0, 10, 2);
				editor.Text = "kept";
				// Clicking another row while editing stores the edit.
				Click(3);
				Assert.Equal(new[] { "2,0=new", "0,0=kept" }, rows.Stored);
			}
		}

		[Fact]
		public void AfterAnEditEndsTheHiddenEditorStoresNothing()
		{
			using (Ui.Show(table))
			{
				foreach (string end in new[] { "Return", "Escape" })
				{
					// Double-clicks row 2 (y 50) with the real pointer and types through the
					// keyboard. The row 3 click (y 70) and "y Return" come after the editor has
					// closed. Only the Return round stores anything.
					Ui.Pointer(body, 10, 50, 2);
					Ui.Key("x " + end);
					Ui.Pointer(body, 10, 70, 1);
					Ui.Key("y Return");
				}
				Assert.Equal(new[] { "2,0=x" }, rows.Stored);
			}
		}

		[Fact]
		public void DragRaisesDropOnNearestBoundaryButNotOnOwnUpperBoundary()
		{
			List<int> drops = new List<int>();
			table.RowDragDrop += (s, e) => drops.Add(((TableRowDropEvent)e).DropRow);
			using (Ui.Show(table))
			{
				// A move of 2 pixels from row 1 drops nothing.
				Ui.Mouse(body, "OnMouseDown", MouseButtons.Left, 1, 10, 30);
				Ui.Mouse(body, "OnMouseMove", MouseButtons.Left, 0, 10, 32);
				Ui.Mouse(body, "OnMouseUp", MouseButtons.Left, 1, 10, 32);
				Assert.Empty(drops);
				Ui.Mouse(body, "OnMouseDown", MouseButtons.Left, 1, 10, 30);
				// Released at y 75 in row 3, whose nearest boundary is at 80, so the drop row is
				// 4.
				Ui.Mouse(body, "OnMouseMove", MouseButtons.Left, 0, 10, 50);
				Ui.Mouse(body, "OnMouseUp", MouseButtons.Left, 1, 10, 75);
				Ui.Mouse(body, "OnMouseDown", MouseButtons.Left, 1, 10, 30);
				// Released at y 21, next to row 1's own upper boundary at 20, so no drop is
				// raised.
				Ui.Mouse(body, "OnMouseMove", MouseButtons.Left, 0, 10, 40);
				Ui.Mouse(body, "OnMouseUp", MouseButtons.Left, 1, 10, 21);
				Assert.Equal(new[] { 4 }, drops);
			}
		}

		[Fact]
		public void RestingOverAColumnShowsItsToolTip()
		{
			using (Ui.Show(table))
			{
				// The real pointer, so that a tip shown under it would take it from the body.
				Ui.Pointer(body, 12, 12);
				Ui.Pointer(body, 10, 10);
				// No tip exists right after the move; one appears after resting, with the column's
				// description.
				Assert.Null(Ui.Field(body, "m_ToolTip"));
				Ui.Wait(500);
				Assert.NotNull(Ui.Field(body, "m_ToolTip"));
				Assert.Equal("The name", Ui.Field(body, "m_ToolTipText"));
				bool tipDisposed = false;
				((ToolTip)Ui.Field(body, "m_ToolTip")).Disposed += (s, e) => tipDisposed = true;
				// Disposing the table disposes the tip it made.
				table.Dispose();
				Assert.True(tipDisposed);
			}
		}

		[Fact]
		public void DraggingAHeaderEdgeResizesTheColumn()
		{
			using (Ui.Show(table))
			{
				Control header = table.Controls[1];
				// Drags the right edge of column 0 from x 60 to 100.
				Ui.Mouse(header, "OnMouseDown", MouseButtons.Left, 1, 60, 5);
				Ui.Mouse(header, "OnMouseMove", MouseButtons.Left, 0, 100, 5);
				Ui.Mouse(header, "OnMouseUp", MouseButtons.Left, 1, 100, 5);
				Assert.Equal(100, columns.GetColumnDef(0).Width());
				// The body width follows the new total, 100 + 30 + 30 + 30 = 190.
				Assert.Equal(190, body.Width);
			}
		}

		[Fact]
		public void ColumnGeometryAtTheEdges()
		{
			TableColumnList list = new TableColumnList();
			list.AddColumn(new SimpleColumnDef("a", "", 0, 50));
			list.AddColumn(new SimpleColumnDef("b", "", 0, 80));
			list.AddColumn(new SimpleColumnDef("c", "", 0, 30));
			// Columns end at 50, 130 and 160. A boundary belongs to the column on its left, x
			// before 0 counts as column 0, and x past 160 gives -1.
			Assert.Equal(new[] { 0, 0, 1, 2, -1 }, new[] { list.XToCol(-5), list.XToCol(50), list.XToCol(51), list.XToCol(160), list.XToCol(161) });
			// GetColumnX gives 0 below the first column and the total width 160 past the last.
			Assert.Equal(new[] { 0, 0, 130, 160 }, new[] { list.GetColumnX(-1), list.GetColumnX(0), list.GetColumnX(2), list.GetColumnX(5) });
			Assert.Equal(160, list.GetTotalWidth());
		}

		[Fact]
		public void SelectedRowsSetterDropsBadEntriesAndMultiSelectOffTrims()
		{
			// With single selection, the whole list is refused and the selection stays empty.
			body.SelectedRows = new[] { 9, 1 };
			Assert.Empty(body.SelectedRows);
			body.MultiSelect = true;
			// Out-of-range entries and duplicates are dropped, keeping the first order.
			body.SelectedRows = new[] { 3, 9, -1, 3, 1 };
			Assert.Equal(new[] { 3, 1 }, body.SelectedRows);
			int events = 0;
			body.SelectedRowsChanged += (s, e) => events++;
			// Turning MultiSelect off keeps only the first row and raises one event.
			body.MultiSelect = false;
			Assert.Equal(new[] { 3 }, body.SelectedRows);
			Assert.Equal(1, events);
		}
	}
}
