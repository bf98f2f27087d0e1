using System.Drawing;
using Dorviza.BasicControls;


namespace Dorviza.InspectorManagement
{
	/// <summary>
	/// This serves as a container for all of the content of the InspectorManager
	/// It keeps track of tray and inspector attributes and inspector header and body
	/// profiles. All of these are used as data when a user moves, adds, or deletes an 
	/// inspector. In this way, they maintain their data across the variable use of 
	/// inspectors in trays.
	/// </summary>
	public class InspectorData
	{
		// member variables
		private IInspectorFactory _inspectorFactory;
		/// <summary>
		/// The file names carry no directory, so where they resolve depends on whoever opens them.
		/// </summary>
		private string _inspectorFilename = "InspectorSettings.xml";
		private string _dockFilename = "DockSettings.xml";
		private bool _saveInspectorData = true;
		private bool _saveDockData = true;
		private int _topMargin = 5;
		/// <summary>
		/// The left and right margins start at zero, unlike the top margin.
		/// </summary>
		private int _leftMargin;
		private int _rightMargin;
		private int _inspectorSpacing = 2;

		/// <summary>
		/// The header, body and tray each get their own settings instance, so the constructor can
		/// give each a different style.
		/// </summary>
		private PaintSettings _iHeaderPaintSettings = new PaintSettings();
		private PaintSettings _trayPaintSettings = new PaintSettings();
		private PaintSettings _iBodyPaintSettings = new PaintSettings();
		private Color _iHighlightColor = SystemColors.ControlDarkDark;		

		/// <summary>
		/// Provide paint settings and filenames for inner objects
		/// </summary>
		public InspectorData(IInspectorFactory theFactory)
		{
			_inspectorFactory = theFactory;

			// create highlight
			_iHighlightColor = SystemColors.ControlDarkDark;

			// Only the header sets GradientColor and turns on ShowGradient.
			_iHeaderPaintSettings.BaseColor = SystemColors.Control;
			_iHeaderPaintSettings.GradientColor = SystemColors.ControlDark;
			_iHeaderPaintSettings.RaiseColor = SystemColors.ControlDark;
			_iHeaderPaintSettings.FallColor = SystemColors.ControlDark;
			// set the bools
			_iHeaderPaintSettings.ShowGradient = true;
			// The header draws top, left and right borders but no bottom one. The body draws top,
			// right and bottom, so the two together form one outlined panel.
			_iHeaderPaintSettings.ShowBorderRight = true;			
			_iHeaderPaintSettings.ShowBorderTop = true;			
			_iHeaderPaintSettings.ShowBorderLeft = true;			

			_iBodyPaintSettings.BaseColor = SystemColors.Control;
			_iBodyPaintSettings.RaiseColor = SystemColors.ControlDark;
			_iBodyPaintSettings.FallColor = SystemColors.ControlDark;
			// set bools
			_iBodyPaintSettings.ShowBorderTop = true;			
			_iBodyPaintSettings.ShowBorderRight = true;			
			_iBodyPaintSettings.ShowBorderBottom = true;						

			// Only the tray's base colour is set here. All of its other settings keep their
			// defaults.
			_trayPaintSettings.BaseColor = System.Drawing.Color.White;
			// don't draw any borders
			
		}

		// public properties
		public PaintSettings InspectorHeader
		{
			get
			{
				return _iHeaderPaintSettings;
			}
			// The setters store whatever is given, including null, without any check.
			set
			{ 
				_iHeaderPaintSettings = value;
			}
		}

		public PaintSettings InspectorBody
		{
			get
			{
				return _iBodyPaintSettings;
			}
			set
			{
				_iBodyPaintSettings = value;
			}
		}
		
		public PaintSettings Tray
		{
			get
			{
				return _trayPaintSettings;
			}
			set 
			{
				_trayPaintSettings = value;
			}
		}

		public Color InspectorHighlight
		{
			get
			{
				return _iHighlightColor;
			}
			set
			{
				_iHighlightColor = value;
			}
		}
		
		public string InspectorFilename
		{
			get
			{
				return _inspectorFilename;
			}
			set
			{
				_inspectorFilename = value;
			}
		}	

		
		public IInspectorFactory InspectorFactory
		{
			get
			{
				return _inspectorFactory;
			}
			set
			{
				_inspectorFactory = value; 
			}
		}

		public string DockFilename
		{
			get
			{
				return _dockFilename;
			}
			set
			{
				_dockFilename = value;
			}
		}
		
		public bool SaveInspectorData
		{
			get
			{
				return _saveInspectorData;
			}
			set
			{
				_saveInspectorData = value;
			}
		}

		public bool SaveDockData
		{
			get
			{
				return _saveDockData;
			}
			set
			{
				_saveDockData = value;
			}
		}

		public int TopMargin
		{
			get
			{
				return _topMargin;
			}
			set
			{
				_topMargin = value;
			}
		}

		public int LeftMargin
		{
			get
			{
				return _leftMargin;
			}
			set 
			{
				_leftMargin = value;
			}
		}

		public int RightMargin
		{
			get
			{
				return _rightMargin;
			}
			set
			{
				_rightMargin = value;
			}
		}

		public int InspectorSpacing
		{
			get
			{
				return _inspectorSpacing;
			}
			set
			{
				_inspectorSpacing = value;
			}
		}
	} // eof InspectorData
}
