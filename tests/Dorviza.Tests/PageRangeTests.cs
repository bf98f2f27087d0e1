/*
 * Tests two PageRangeUI classes from different namespaces and ColorImagePanel's mapping from a
 * click to an image pixel. Each page range test puts a value in the text boxes and validates the
 * form, then checks the text the control keeps.
 */
using System.Drawing;
using System.Windows.Forms;
using dorviza.colorui;
using Xunit;

namespace Dorviza.Tests
{
	public class PageRangeTests
	{
		[Fact]
		public void FromToRangePutsBackOutOfRangeValuesAndTypingSelectsRange()
		{
			dorviza.PageRangeUI range = new dorviza.PageRangeUI();
			Assert.True(range.RangeIsAll);
			range.MaxEndPage = 10;
			Assert.True(range.RangeIsAll);
			using (Form form = Ui.Show(range))
			{
				range.RangeStartEdit.Text = "0";
				// Typing a start page turns off the "all pages" mode.
				Assert.False(range.RangeIsAll);
				form.ValidateChildren();
				// On validation a start of 0 becomes page 1 and an unreadable end becomes
				// MaxEndPage 10. An end of 11 is cut to 10 while a valid start is kept.
				Assert.Equal("1", range.RangeStartEdit.Text);
				range.RangeEndEdit.Text = "x";
				form.ValidateChildren();
				Assert.Equal("10", range.RangeEndEdit.Text);
				range.RangeStartEdit.Text = "4";
				range.RangeEndEdit.Text = "11";
				form.ValidateChildren();
				Assert.Equal("4", range.RangeStartEdit.Text);
				Assert.Equal("10", range.RangeEndEdit.Text);
			}
		}

		[Fact]
		public void PageListKeepsAscendingPagesAndReplacesOthersWithDefault()
		{
			dorviza.tableui.PageRangeUI range = new dorviza.tableui.PageRangeUI();
			range.MaxEndPage = 5;
			using (Form form = Ui.Show(range))
			{
				Assert.True(range.RangeIsAll);
				// A valid ascending range is kept and ends the "all pages" mode.
				range.PageRangeText = "2-4";
				form.ValidateChildren();
				Assert.Equal("2-4", range.PageRangeText);
				Assert.False(range.RangeIsAll);
				// A descending range and a page past MaxEndPage 5 are both replaced by the full
				// range 1-5.
				range.PageRangeText = "4-2";
				form.ValidateChildren();
				Assert.Equal("1-5", range.PageRangeText);
				range.PageRangeText = "6";
				form.ValidateChildren();
				Assert.Equal("1-5", range.PageRangeText);
			}
		}

		[Fact]
		public void ClickOnStretchedImageReportsThatPixel()
		{
			Bitmap image = new Bitmap(2, 2);
			image.SetPixel(0, 0, Color.Red);
			image.SetPixel(1, 0, Color.Lime);
			image.SetPixel(0, 1, Color.Blue);
			image.SetPixel(1, 1, Color.Yellow);
			ColorImagePanel panel = new ColorImagePanel();
			panel.Size = new Size(100, 100);
			panel.Image = image;
			Color reported = Color.Empty;
			panel.ColorChange += (s, e) => reported = panel.Color;
			using (Ui.Show(panel))
			{
				// The image is stretched over the panel: x 75 of 100 on a 2-pixel-wide image falls
				// in column 1 and y 20 in row 0, the lime pixel.
				Ui.Mouse(panel, "OnMouseDown", MouseButtons.Left, 1, 75, 20);
				Ui.Mouse(panel, "OnMouseUp", MouseButtons.Left, 1, 75, 20);
				Assert.Equal(Color.Lime.ToArgb(), reported.ToArgb());
			}
		}
	}
}
