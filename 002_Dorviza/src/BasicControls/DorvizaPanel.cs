/*
 * Paints the panel's background from one PaintSettings object: a solid or gradient fill, then an
 * optional translucent band, then border strips along the edges switched on. The panel listens to
 * that object's Changed event, and the setter moves the listener from the old object to the new
 * one. As a result, only the current settings cause repaints.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Dorviza.BasicControls
{
	/// <summary>
	/// A Panel painted from its PaintSettings, repainted whenever a value of those settings changes.
	/// </summary>
	public class DorvizaPanel : Panel
	{
		private PaintSettings _paintSettings;

		public DorvizaPanel()
		{
			// ResizeRedraw repaints the whole client area on a resize, which the gradient and the
			// bottom and right borders need because they depend on the size. Double buffering with
			// all painting in WM_PAINT keeps the fill and the strips from flickering apart.
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
			this.PaintSettings = new PaintSettings();
		}

		public PaintSettings PaintSettings
		{
			get { return _paintSettings; }
			set
			{
				// The old settings are unhooked first so they can no longer invalidate this panel
				// after being replaced.
				if (_paintSettings != null)
					_paintSettings.Changed -= new EventHandler(paintSettings_Changed);
				_paintSettings = value;
				_paintSettings.Changed += new EventHandler(paintSettings_Changed);
				this.Invalidate();
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle rect = this.ClientRectangle;
			// LinearGradientBrush throws for a rectangle with no width or height, which a panel
			// shrunk to nothing has.
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			PaintSettings ps = _paintSettings;
			if (ps.ShowGradient)
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(rect, ps.BaseColor, ps.GradientColor, ps.Rotation))
					g.FillRectangle(brush, rect);
			}
			else
			{
				using (SolidBrush brush = new SolidBrush(ps.BaseColor))
					g.FillRectangle(brush, rect);
			}
			// The highlight lightens the upper half.
			if (ps.ShowHighlight)
			{
				// With the default alpha of 35, white covers at 35/255, about 14 percent; for a
				// height of 41 the band is 20 pixels, by integer division.
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(ps.HighlightAlpha, Color.White)))
					g.FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height / 2);
			}
			int w = ps.BorderWidth;
			using (SolidBrush raise = new SolidBrush(ps.RaiseColor))
			using (SolidBrush fall = new SolidBrush(ps.FallColor))
			{
				// The strips are drawn last so they lie over the fill and highlight. Top and left
				// take RaiseColor, bottom and right FallColor, and the later strips overlap the
				// corners.
				if (ps.ShowBorderTop)
					g.FillRectangle(raise, rect.X, rect.Y, rect.Width, w);
				if (ps.ShowBorderLeft)
					g.FillRectangle(raise, rect.X, rect.Y, w, rect.Height);
				if (ps.ShowBorderBottom)
					g.FillRectangle(fall, rect.X, rect.Bottom - w, rect.Width, w);
				if (ps.ShowBorderRight)
					g.FillRectangle(fall, rect.Right - w, rect.Y, w, rect.Height);
			}
		}

		private void paintSettings_Changed(object sender, EventArgs e)
		{
			this.Invalidate();
		}
	}
}
