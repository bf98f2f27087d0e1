// Stand-in for Infragistics.Win.Misc.UltraButton: a flat button showing image number
// Appearance.Image of its ImageList, updated whenever the appearance changes.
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
				ShowAppearanceImage();
			}
		}

		public new ImageList ImageList
		{
			get { return imageList; }
			set { imageList = value; ShowAppearanceImage(); }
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
			ShowAppearanceImage();
		}

		private void ShowAppearanceImage()
		{
			if (appearance.Image is int && imageList != null && (int)appearance.Image < imageList.Images.Count)
				Image = imageList.Images[(int)appearance.Image];
			else
				Image = appearance.Image as Image;
		}
	}
}
