// Stand-in for Infragistics.Win.Misc.UltraButton: a flat button painting image number
// Appearance.Image of its ImageList in its middle, repainted whenever the appearance changes.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
	public class UltraButton : Button
	{
		private Appearance appearance;
		private ImageList imageList;
		private UIElementButtonStyle buttonStyle;

		public UltraButton()
		{
			Appearance = new Appearance();
		}

		public Appearance Appearance
		{
			get { return appearance; }
			set
			{
				if (appearance != null)
					appearance.Changed -= new EventHandler(appearance_Changed);
				appearance = value;
				appearance.Changed += new EventHandler(appearance_Changed);
				Invalidate();
			}
		}

		public new ImageList ImageList
		{
			get { return imageList; }
			set { imageList = value; Invalidate(); }
		}

		public Color BackColorInternal
		{
			get { return BackColor; }
			set { BackColor = value; }
		}

		public UIElementButtonStyle ButtonStyle
		{
			get { return buttonStyle; }
			set
			{
				buttonStyle = value;
				FlatStyle = FlatStyle.Flat;
				FlatAppearance.BorderSize = value == UIElementButtonStyle.FlatBorderless ? 0 : 1;
			}
		}

		public bool ShowFocusRect { get; set; }

		public bool ShowOutline { get; set; }

		protected override bool ShowFocusCues
		{
			get { return ShowFocusRect && base.ShowFocusCues; }
		}

		private void appearance_Changed(object sender, EventArgs e)
		{
			Invalidate();
		}

		// The image is looked up when painting, since the designer code may fill the ImageList
		// after handing it over.
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Image image = appearance.Image as Image;
			if (appearance.Image is int && imageList != null && (int)appearance.Image < imageList.Images.Count)
				image = imageList.Images[(int)appearance.Image];
			if (image != null)
				e.Graphics.DrawImage(image, (Width - image.Width) / 2, (Height - image.Height) / 2, image.Width, image.Height);
		}
	}
}
