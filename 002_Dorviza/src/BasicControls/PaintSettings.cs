/*
 * Holds the thirteen values a panel paints from, each behind a property whose setter stores the
 * value and then raises Changed. The setters do not compare old and new values, so every
 * assignment raises the event. The copy constructor takes all thirteen values but no Changed
 * subscribers, because the new object's event starts empty. A copy can therefore be changed
 * without repainting the panel that holds the original.
 */
using System;
using System.Drawing;

namespace Dorviza.BasicControls
{
	/// <summary>
	/// How a DorvizaPanel paints itself: a base colour or a gradient, a translucent highlight and
	/// borders on the sides switched on. Every change raises Changed, so a panel holding these
	/// settings repaints at once.
	/// </summary>
	public class PaintSettings
	{
		public event EventHandler Changed;

		// The defaults are the values the designer code writes out.
		private Color _baseColor = SystemColors.Control;
		private Color _gradientColor = SystemColors.ControlDark;
		private Color _raiseColor = SystemColors.ControlDarkDark;
		private Color _fallColor = SystemColors.ControlDarkDark;
		/// <summary>
		/// The thickness in pixels of each border strip.
		/// </summary>
		private int _borderWidth = 1;
		/// <summary>
		/// A byte keeps the alpha within the 0 to 255 range that Color.FromArgb takes.
		/// </summary>
		private byte _highlightAlpha = 35;
		/// <summary>
		/// The gradient angle in degrees for LinearGradientBrush, measured clockwise; 90 runs from
		/// BaseColor at the top to GradientColor at the bottom.
		/// </summary>
		private float _rotation = 90F;
		/// <summary>
		/// All show flags start false, so fresh settings paint only a flat SystemColors.Control
		/// fill.
		/// </summary>
		private bool _showGradient;
		private bool _showHighlight;
		private bool _showBorderTop;
		private bool _showBorderLeft;
		private bool _showBorderRight;
		private bool _showBorderBottom;

		public PaintSettings()
		{
		}

		public PaintSettings(PaintSettings other)
		{
			_baseColor = other.BaseColor;
			_gradientColor = other.GradientColor;
			_raiseColor = other.RaiseColor;
			_fallColor = other.FallColor;
			_borderWidth = other.BorderWidth;
			_highlightAlpha = other.HighlightAlpha;
			_rotation = other.Rotation;
			_showGradient = other.ShowGradient;
			_showHighlight = other.ShowHighlight;
			_showBorderTop = other.ShowBorderTop;
			_showBorderLeft = other.ShowBorderLeft;
			_showBorderRight = other.ShowBorderRight;
			_showBorderBottom = other.ShowBorderBottom;
		}

		/// <summary>
		/// Setting several properties in turn raises Changed once per assignment.
		/// </summary>
		public Color BaseColor { get { return _baseColor; } set { _baseColor = value; OnChanged(); } }
		public Color GradientColor { get { return _gradientColor; } set { _gradientColor = value; OnChanged(); } }
		public Color RaiseColor { get { return _raiseColor; } set { _raiseColor = value; OnChanged(); } }
		public Color FallColor { get { return _fallColor; } set { _fallColor = value; OnChanged(); } }
		public int BorderWidth { get { return _borderWidth; } set { _borderWidth = value; OnChanged(); } }
		public byte HighlightAlpha { get { return _highlightAlpha; } set { _highlightAlpha = value; OnChanged(); } }
		public float Rotation { get { return _rotation; } set { _rotation = value; OnChanged(); } }
		public bool ShowGradient { get { return _showGradient; } set { _showGradient = value; OnChanged(); } }
		public bool ShowHighlight { get { return _showHighlight; } set { _showHighlight = value; OnChanged(); } }
		public bool ShowBorderTop { get { return _showBorderTop; } set { _showBorderTop = value; OnChanged(); } }
		public bool ShowBorderLeft { get { return _showBorderLeft; } set { _showBorderLeft = value; OnChanged(); } }
		public bool ShowBorderRight { get { return _showBorderRight; } set { _showBorderRight = value; OnChanged(); } }
		public bool ShowBorderBottom { get { return _showBorderBottom; } set { _showBorderBottom = value; OnChanged(); } }

		/// <summary>
		/// With no subscriber the new value is simply stored.
		/// </summary>
		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}
}
