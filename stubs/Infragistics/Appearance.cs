// Stand-in for the Infragistics.Win appearance types: an Appearance that tells its owner when a
// value changes, and the enums the library's designer code sets.
using System;
using System.Drawing;

namespace Infragistics.Win
{
	public enum HAlign { Default, Left, Center, Right }

	public enum VAlign { Default, Top, Middle, Bottom }

	public enum UIElementButtonStyle { Default, FlatBorderless }

	public enum UIElementBorderStyle { Default, InsetSoft }

	public class Appearance
	{
		private object image;
		private Color backColor = Color.Empty;
		private Color borderColor = Color.Empty;

		public event EventHandler Changed;

		// An index into the owner's ImageList, or an Image.
		public object Image
		{
			get { return image; }
			set { image = value; OnChanged(); }
		}

		public HAlign ImageHAlign { get; set; }

		public VAlign ImageVAlign { get; set; }

		public Color BackColor
		{
			get { return backColor; }
			set { backColor = value; OnChanged(); }
		}

		public Color BorderColor
		{
			get { return borderColor; }
			set { borderColor = value; OnChanged(); }
		}

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}
}
