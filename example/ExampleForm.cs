/*
 * Builds a form that hosts an InspectorManager on a fill panel and a dock manager hosted by this
 * form. The form passes itself, through InspectorData, as the IInspectorFactory. GetInspector
 * builds each inspector once per key and caches it, and MakeBody picks the control to put inside.
 * GetDefaultConfig gives a two-tray XML layout, and the menus call the manager's tray and show
 * methods. The layout is loaded on Load and saved on FormClosing.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using dorviza.colorui;
using dorviza.tableui;
using Dorviza.InspectorManagement;
using Infragistics.Win.UltraWinDock;

namespace DorvizaExample
{
	// Places the library's controls: an inspector manager on this form's dock manager, whose
	// inspectors hold the page ranges, a table, an image chooser and the colour pickers.
	public class ExampleForm : Form, IInspectorFactory
	{
		/// <summary>
		/// This order sets both the Inspectors menu order and what GetInspectorKeys returns.
		/// </summary>
		static readonly string[] Keys = { "PageRange", "PageList", "Table", "Images", "Colors" };
		/// <summary>
		/// Maps each key to its ucInspector, so repeated requests for a key get the same inspector.
		/// </summary>
		Hashtable inspectors = new Hashtable();
		InspectorManager manager;

		[STAThread]
		static void Main()
		{
			Application.Run(new ExampleForm());
		}

		public ExampleForm()
		{
			Text = "Dorviza controls";
			ClientSize = new Size(800, 600);
			Panel parent = new Panel();
			parent.Dock = DockStyle.Fill;
			Controls.Add(parent);
			UltraDockManager dock = new UltraDockManager();
			dock.HostControl = this;
			manager = new InspectorManager(parent, dock, new InspectorData(this));

			MenuStrip menu = new MenuStrip();
			ToolStripMenuItem trays = new ToolStripMenuItem("Trays");
			trays.DropDownItems.Add("Add tray", null, (s, e) => manager.AddTray(true));
			trays.DropDownItems.Add("Add tray...", null, (s, e) => manager.AddTray(false));
			trays.DropDownItems.Add("Rename current tray...", null, (s, e) => manager.RenameTray(CurrentTray()));
			trays.DropDownItems.Add("Remove current tray", null, (s, e) => manager.RemoveTray(CurrentTray()));
			trays.DropDownItems.Add("Restore default layout", null, (s, e) => manager.RestoreDefaultLayout());
			ToolStripMenuItem show = new ToolStripMenuItem("Inspectors");
			// Copying the loop variable gives each menu handler its own key rather than one shared
			// variable.
			foreach (string key in Keys)
			{
				string inspectorKey = key;
				show.DropDownItems.Add(key, null, (s, e) => manager.ShowInspector(inspectorKey, 1f));
			}
			menu.Items.Add(trays);
			menu.Items.Add(show);
			Controls.Add(menu);
			MainMenuStrip = menu;

			// Loading waits for the Load event, after the constructor has wired everything.
			Load += (s, e) => manager.Load();
			FormClosing += (s, e) => manager.Save();
		}

		// The tray shown on screen, else the first one.
		ucInspectorTray CurrentTray()
		{
			// Returns the first tray whose Visible is true; with none visible it falls back to
			// tray 0.
			for (int i = 0; i < manager.TrayCount(); i++)
				if (manager.GetTray(i).Visible)
					return manager.GetTray(i);
			return manager.GetTray(0);
		}

		public ucInspector GetInspector(string key, InspectorManager inspectorManager)
		{
			// A Hashtable gives null for an absent key, so the first request for a key builds the
			// inspector.
			ucInspector inspector = (ucInspector)inspectors[key];
			if (inspector == null)
			{
				inspector = new ucInspector(inspectorManager);
				inspector.Key = key;
				inspector.Caption = key;
				inspector.IsSizable = true;
				inspector.panBody.Controls.Add(MakeBody(key));
				inspectors[key] = inspector;
			}
			return inspector;
		}

		public XmlElement GetDefaultConfig()
		{
			XmlDocument doc = new XmlDocument();
			// This gives two trays: Pages holds PageRange, PageList and Table, and Pictures holds
			// Images and Colors. For example, Config("Table", 180) writes Height 180 and
			// BodyHeight 155.
			doc.LoadXml("<Trays><Tray name='ucPages' key='Pages' caption='Pages' tabCaption='Pages'>"
				+ Config("PageRange", 85) + Config("PageList", 85) + Config("Table", 180)
				+ "</Tray><Tray name='ucPictures' key='Pictures' caption='Pictures' tabCaption='Pictures'>"
				+ Config("Images", 190) + Config("Colors", 160) + "</Tray></Trays>");
			return doc.DocumentElement;
		}

		static string Config(string key, int height)
		{
			// BodyHeight is the height less 25; the height 85 gives 60, equal to MinHeight. The
			// key is inserted as it stands, which these fixed keys allow.
			return "<Inspector key='" + key + "'><Minimized>False</Minimized><BodyHeight>" + (height - 25)
				+ "</BodyHeight><IsSizeable>True</IsSizeable><MinHeight>60</MinHeight><Height>" + height + "</Height></Inspector>";
		}

		public string[] GetInspectorKeys()
		{
			return Keys;
		}

		/// <summary>
		/// Strings come back unchanged, so captions show exactly as given.
		/// </summary>
		public string GetTranslatedString(string s)
		{
			return s;
		}

		Control MakeBody(string key)
		{
			// Any key not listed, which here is only "Colors", falls to the colour body.
			switch (key)
			{
				case "PageRange":
					// Two different PageRangeUI types from two namespaces, each limited to 20
					// pages.
					dorviza.PageRangeUI range = new dorviza.PageRangeUI();
					range.MaxEndPage = 20;
					return range;
				case "PageList":
					dorviza.tableui.PageRangeUI list = new dorviza.tableui.PageRangeUI();
					list.MaxEndPage = 20;
					return list;
				case "Table":
					return MakeTable();
				case "Images":
					return MakeImages();
				default:
					return MakeColors();
			}
		}

		class ReadOnlyColumnDef : SimpleColumnDef
		{
			/// <summary>
			/// CanEdit answers false, which keeps the name and done columns from editing, while the
			/// note column uses the plain SimpleColumnDef.
			/// </summary>
			public ReadOnlyColumnDef(string name, string toolTip, int type, int width) : base(name, toolTip, type, width) { }
			public override bool CanEdit() { return false; }
		}

		// A few rows kept in memory: a fixed name, an editable note and a done check box.
		class Rows : TableRowServer
		{
			public string[] Names = { "Cover", "Contents", "Chapter 1", "Chapter 2", "Index" };
			public string[] Notes = { "", "two pages", "", "draft", "" };
			public bool[] Done = { true, true, false, false, false };

			/// <summary>
			/// Column 0 gives the name and any other column the note. SetCellText writes Notes
			/// whatever the column, and IsCellChecked ignores the column too.
			/// </summary>
			public string GetCellText(int row, int col) { return col == 0 ? Names[row] : Notes[row]; }
			public void SetCellText(int row, int col, string text) { Notes[row] = text; }
			public Image GetCellImage(int row, int col) { return null; }
			public unsafe bool GetCellBitmap(int row, int col, void* bmpP) { return false; }
			public unsafe bool CustomDrawCell(Graphics grP, RectangleF* cellRect, int row, int col) { return false; }
			public bool IsCellChecked(int row, int col) { return Done[row]; }
		}

		Control MakeTable()
		{
			Rows rows = new Rows();
			TablePanel table = new TablePanel();
			table.Dock = DockStyle.Fill;
			TableColumnList columns = new TableColumnList();
			columns.AddColumn(new ReadOnlyColumnDef("Name", "The part's name", (int)TableColumnDef.kColType_Text, 90));
			columns.AddColumn(new SimpleColumnDef("Note", "Double-click to edit", (int)TableColumnDef.kColType_Text, 100));
			columns.AddColumn(new ReadOnlyColumnDef("Done", "", (int)TableColumnDef.kColType_CheckBox, 40));
			table.TableBody.ColumnDefs = columns;
			table.TableBody.RowServer = rows;
			// The rows index the arrays directly, so NumRows is taken from their length, 5.
			table.TableBody.NumRows = rows.Names.Length;
			return table;
		}

		Control MakeImages()
		{
			ImageChooserPanel chooser = new ImageChooserPanel();
			ArrayList images = new ArrayList();
			StringCollection captions = new StringCollection();
			Color[] colors = { Color.Tomato, Color.Gold, Color.YellowGreen, Color.SkyBlue, Color.Orchid, Color.Sienna };
			foreach (Color color in colors)
			{
				// Each swatch is a 40 by 40 white square holding a circle inset by 4 pixels,
				// captioned with the colour's name, such as "Tomato".
				Bitmap image = new Bitmap(40, 40);
				using (Graphics g = Graphics.FromImage(image))
				using (SolidBrush brush = new SolidBrush(color))
				{
					g.SmoothingMode = SmoothingMode.AntiAlias;
					g.Clear(Color.White);
					g.FillEllipse(brush, 4, 4, 32, 32);
				}
				images.Add(image);
				captions.Add(color.Name);
			}
			chooser.Location = new Point(4, 4);
			chooser.CellSize = new Size(64, 76);
			chooser.NumRows = 2;
			// Two rows by three columns gives six cells, one for each of the six images.
			chooser.NumCols = 3;
			chooser.Captions = captions;
			// The same collection serves as both captions and tooltips.
			chooser.ToolTips = captions;
			chooser.DropShadow = true;
			chooser.MultiSelect = true;
			chooser.Images = images;
			return chooser;
		}

		Control MakeColors()
		{
			Panel body = new Panel();
			body.Dock = DockStyle.Fill;
			Bitmap spectrum = new Bitmap(128, 96);
			using (Graphics g = Graphics.FromImage(spectrum))
			using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, 128, 96), Color.Red, Color.Blue, 0f))
			{
				ColorBlend blend = new ColorBlend();
				blend.Colors = new[] { Color.Red, Color.Yellow, Color.Lime, Color.Cyan, Color.Blue, Color.Magenta };
				// ColorBlend needs one position per colour, starting at 0 and ending at 1; at
				// angle 0 across 128 pixels, the stops fall about 25.6 pixels apart.
				blend.Positions = new[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f, 1f };
				brush.InterpolationColors = blend;
				g.FillRectangle(brush, 0, 0, 128, 96);
			}
			ColorImagePanel picker = new ColorImagePanel();
			picker.SetBounds(4, 4, 128, 96);
			picker.Image = spectrum;
			ColorDropper dropper = new ColorDropper();
			dropper.Location = new Point(140, 4);
			Label picked = new Label();
			picked.SetBounds(140, 34, 40, 40);
			picked.BorderStyle = BorderStyle.FixedSingle;
			// The picker and the dropper both write to the same label, so whichever fired last
			// shows.
			picker.ColorChange += (s, e) => picked.BackColor = picker.Color;
			dropper.ColorTrack += (s, e) => picked.BackColor = dropper.Color;
			body.Controls.AddRange(new Control[] { picker, dropper, picked });
			return body;
		}
	}
}
