/*
 * Tests ImageChooserPanel's grid layout, painting, tool tips and selection. Fill builds solid
 * bitmaps, sets the grid, and then hands over the images. Click presses inside the cell of an
 * index, and Selected reads SelectedIndices as an int array. Each test checks the selection, and
 * changes counts SelectionChanged events, so tests can tell whether a click raised one.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using dorviza.tableui;
using Xunit;

namespace Dorviza.Tests
{
	public class ImageChooserTests
	{
		ImageChooserPanel panel = new ImageChooserPanel();
		int changes;

		public ImageChooserTests()
		{
			panel.SelectionChanged += (s, e) => changes++;
		}

		/// <summary>
		/// Fills image i with green 20 * i, so a painted pixel shows which image it came from;
		/// image 5 is (0, 100, 0).
		/// </summary>
		void Fill(int count, int width, int height, Size cell, int rows, int cols)
		{
			ArrayList images = new ArrayList();
			for (int i = 0; i < count; i++)
			{
				Bitmap image = new Bitmap(width, height);
				using (Graphics g = Graphics.FromImage(image))
					g.Clear(Color.FromArgb(255, 0, 20 * i, 0));
				images.Add(image);
			}
			panel.CellSize = cell;
			panel.NumRows = rows;
			panel.NumCols = cols;
			panel.Images = images;
		}

		/// <summary>
		/// Presses 5 pixels inside the cell: column is index % NumCols and row is index / NumCols.
		/// With 3 columns and 20 by 20 cells, index 4 gives column 1, row 1, point (25, 25).
		/// </summary>
		void Click(int index, MouseButtons button = MouseButtons.Left, int clicks = 1)
		{
			Size cell = panel.CellSize;
			Ui.Mouse(panel, "OnMouseDown", button, clicks, (index % panel.NumCols) * cell.Width + 5, (index / panel.NumCols) * cell.Height + 5);
		}

		int[] Selected()
		{
			return (int[])panel.SelectedIndices.ToArray(typeof(int));
		}

		[Fact]
		public void ShowsAScaledGridWithCaptions()
		{
			Fill(6, 60, 50, new Size(100, 80), 2, 3);
			panel.Captions = new StringCollection();
			panel.Captions.AddRange(new[] { "a", "b", "c", "d", "e", "WWWW" });
			panel.Scale(new SizeF(1.25f, 1.25f));
			panel.Scale(new SizeF(1.2f, 1.2f));
			// The panel size is 3 columns of 120 by 2 rows of 95.
			Assert.Equal(new Size(120, 95), panel.CellSize);
			Assert.Equal(new Size(360, 190), panel.Size);
			using (Ui.Show(panel))
			using (Bitmap bitmap = new Bitmap(panel.Width, panel.Height))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				Ui.Call(panel, "OnPaint", new PaintEventArgs(g, panel.ClientRectangle));
				// Image 5 sits in row 1, column 2; its caption below it.
				Assert.Equal(Color.FromArgb(255, 0, 100, 0).ToArgb(), bitmap.GetPixel(300, 95 + 40).ToArgb());
				// Counts dark pixels in the lower strip of cell 5, from y 165 to 190, where its
				// caption "WWWW" is drawn.
				int dark = 0;
				for (int x = 240; x < 360; x++)
					for (int y = 95 + 70; y < 190; y++)
						if (bitmap.GetPixel(x, y).GetBrightness() < 0.4) dark++;
				Assert.True(dark > 0);
			}
		}

		[Fact]
		public void ClicksWithCtrlAndShiftChooseImages()
		{
			Fill(6, 10, 10, new Size(20, 20), 2, 3);
			panel.MultiSelect = true;
			using (Ui.Show(panel))
			{
				Click(1);
				Assert.Equal(new[] { 1 }, Selected());
				Assert.Equal(1, changes);
				// Ctrl toggles single cells, adding 4 and then removing 1.
				Ui.Hold("ctrl", () => { Click(4); Click(1); });
				Assert.Equal(new[] { 4 }, Selected());
				// Shift replaces the selection with the span from index 1 to 3.
				Ui.Hold("shift", () => Click(3));
				Assert.Equal(new[] { 1, 2, 3 }, Selected());
				// Ctrl with Shift adds the span to the existing selection instead of replacing it.
				Ui.Hold("ctrl+shift", () => Click(5));
				Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Selected());
				int before = changes;
				// A right click changes neither the selection nor the event count.
				Click(2, MouseButtons.Right);
				Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Selected());
				Assert.Equal(before, changes);
			}
		}

		[Fact]
		public void DoubleClickComesAfterTheSelection()
		{
			Fill(6, 10, 10, new Size(20, 20), 2, 3);
			int[] seen = null;
			// The handler records the selection at the moment DoubleClick fires, so it shows that
			// the click selected index 4 first.
			panel.DoubleClick += (s, e) => seen = Selected();
			using (Ui.Show(panel))
			{
				Click(4, MouseButtons.Left, 2);
				Assert.Equal(new[] { 4 }, seen);
			}
		}

		[Fact]
		public void ToolTipFollowsTheImageUnderTheMouse()
		{
			Fill(6, 10, 10, new Size(20, 20), 2, 3);
			panel.ToolTips = new StringCollection();
			// Only images 0 and 1 have tips; (25, 5) is over cell 1 and (45, 5) over cell 2, which
			// has none, so the tip becomes empty.
			panel.ToolTips.AddRange(new[] { "zero", "one" });
			ToolTip tip = (ToolTip)Ui.Field(panel, "m_ToolTip");
			using (Ui.Show(panel))
			{
				Ui.Mouse(panel, "OnMouseMove", MouseButtons.None, 0, 25, 5);
				Assert.Equal("one", tip.GetToolTip(panel));
				Ui.Mouse(panel, "OnMouseMove", MouseButtons.None, 0, 45, 5);
				Assert.Equal("", tip.GetToolTip(panel));
			}
		}

		[Fact]
		public void IndexFromLocationAndIndicesPastTheImagesAreIgnored()
		{
			Fill(12, 10, 10, new Size(50, 40), 3, 4);
			using (Ui.Show(panel))
			{
				// With 50 by 40 cells and 4 columns, (120, 90) is column 2, row 2, so index 2 * 4
				// + 2 = 10.
				Ui.Mouse(panel, "OnMouseDown", MouseButtons.Left, 1, 120, 90);
				Assert.Equal(new[] { 10 }, Selected());
				// Index 12 is past the last image, so setting it leaves the selection unchanged.
				panel.SelectedIndex = 12;
				Assert.Equal(new[] { 10 }, Selected());
				panel.MultiSelect = true;
				// After this removal, cell 11 holds no image, so neither the Ctrl nor the Shift
				// click there changes the selection.
				panel.Images.RemoveAt(11);
				Ui.Hold("ctrl", () => Click(11));
				Assert.Equal(new[] { 10 }, Selected());
				Ui.Hold("shift", () => Click(11));
				Assert.Equal(new[] { 10 }, Selected());
			}
		}

		[Fact]
		public void SpansRunUpwardAndStartFreshWithoutAnAnchor()
		{
			Fill(9, 10, 10, new Size(20, 20), 3, 3);
			panel.MultiSelect = true;
			using (Ui.Show(panel))
			{
				// With no earlier click there is no anchor, so Shift selects only the clicked
				// index.
				Ui.Hold("shift", () => Click(2));
				Assert.Equal(new[] { 2 }, Selected());
				Click(7);
				// The plain click on 7 set the anchor, so the span runs upward to 3 and is
				// reported in ascending order.
				Ui.Hold("shift", () => Click(3));
				Assert.Equal(new[] { 3, 4, 5, 6, 7 }, Selected());
			}
		}
	}
}
