/*
 * Tests for ColorDropper and ColorImagePanel that call their mouse and key handlers directly. Each
 * test gets a fresh dropper and two 50 by 50 panels, red at x 100 and blue at x 200. The dropper's
 * four events append to one list, so each test checks which events fired and in what order. Track
 * and select entries carry the dropper colour's Name, which the expected lists give in ARGB hex
 * form, such as "ffff0000" for red.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using dorviza.colorui;
using Xunit;

namespace Dorviza.Tests
{
	public class ColorTests
	{
		/// <summary>
		/// The dropper and both panels are shown together in each test, so the panels are on screen
		/// for the dropper to sample.
		/// </summary>
		ColorDropper dropper = new ColorDropper();
		Panel red = new Panel(), blue = new Panel();
		List<string> events = new List<string>();

		public ColorTests()
		{
			red.BackColor = Color.Red;
			red.SetBounds(100, 0, 50, 50);
			blue.BackColor = Color.Blue;
			blue.SetBounds(200, 0, 50, 50);
			dropper.StartTrack += (s, e) => events.Add("start");
			dropper.ColorTrack += (s, e) => events.Add("track " + dropper.Color.Name);
			dropper.ColorSelect += (s, e) => events.Add("select " + dropper.Color.Name);
			dropper.CancelTrack += (s, e) => events.Add("cancel");
		}

		/// <summary>
		/// Converts the target's point (25, 25) to screen and then to dropper client coordinates,
		/// so the move lands in the middle of the target wherever the window sits.
		/// </summary>
		void MoveOver(Control target)
		{
			Point p = dropper.PointToClient(target.PointToScreen(new Point(25, 25)));
			Ui.Mouse(dropper, "OnMouseMove", MouseButtons.Left, 0, p.X, p.Y);
		}

		[Fact]
		public void DropperTracksScreenColoursAndSelectsTheLast()
		{
			using (Ui.Show(dropper, red, blue))
			{
				// Lets the shown window reach the screen before any colour is read from under the
				// pointer.
				Ui.Wait(200);
				Ui.Mouse(dropper, "OnMouseDown", MouseButtons.Left, 1, 5, 5);
				MoveOver(red);
				MoveOver(blue);
				Ui.Mouse(dropper, "OnMouseUp", MouseButtons.Left, 1, 5, 5);
				// The press raises start, each move raises one track with the colour under the
				// pointer, and the release selects the last tracked colour.
				Assert.Equal(new[] { "start", "track ffff0000", "track ff0000ff", "select ff0000ff" }, events);
				Assert.Equal(Color.Blue.ToArgb(), dropper.Color.ToArgb());
			}
		}

		[Fact]
		public void EscapeCancelsTracking()
		{
			using (Ui.Show(dropper, red, blue))
			{
				Ui.Wait(200);
				Ui.Mouse(dropper, "OnMouseDown", MouseButtons.Left, 1, 5, 5);
				MoveOver(red);
				// After Escape the release raises no select and the later move over blue raises no
				// track.
				Ui.Call(dropper, "OnKeyDown", new KeyEventArgs(Keys.Escape));
				Ui.Mouse(dropper, "OnMouseUp", MouseButtons.Left, 1, 5, 5);
				MoveOver(blue);
				Assert.Equal(new[] { "start", "track ffff0000", "cancel" }, events);
			}
		}

		[Fact]
		public void DragPastTheImageEdgeKeepsTheLastColour()
		{
			// Only pixel (1, 1) is yellow; the press at (90, 90) on the 100 by 100 panel falls in
			// that bottom-right pixel, and both moves leave the panel, one past the right edge and
			// one past the bottom.
			Bitmap image = new Bitmap(2, 2);
			image.SetPixel(1, 1, Color.Yellow);
			ColorImagePanel panel = new ColorImagePanel();
			panel.Size = new Size(100, 100);
			panel.Image = image;
			using (Ui.Show(panel))
			{
				Ui.Mouse(panel, "OnMouseDown", MouseButtons.Left, 1, 90, 90);
				Ui.Mouse(panel, "OnMouseMove", MouseButtons.Left, 0, 150, 90);
				Ui.Mouse(panel, "OnMouseMove", MouseButtons.Left, 0, 90, 120);
				Assert.Equal(Color.Yellow.ToArgb(), panel.Color.ToArgb());
			}
		}
	}
}
