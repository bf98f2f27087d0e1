/*
 * Tests InspectorManager with trays of ucInspector controls docked through an UltraDockManager.
 * Each test instance gets its own temporary directory for the two settings files. NewManager
 * builds a host form, a manager and its data, and Dispose removes every form it made along with
 * the directory. Tests call Load before anything else, and read saved XML or private fields to
 * check order and layout. DialogDriver answers the modal add and rename dialogs from timers,
 * because those calls block until the dialog closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Dorviza.InspectorManagement;
using Infragistics.Win.UltraWinDock;
using Xunit;

namespace Dorviza.Tests
{
	public class InspectorTests : IDisposable
	{
		// Makes each inspector once, as a caller's factory does; the default layout has trays One
		// (A 100 high, B 60, C 80) and Two (E); D starts in no tray.
		class Factory : IInspectorFactory
		{
			/// <summary>
			/// Cache by key, so every request for the same key returns the same control.
			/// </summary>
			Hashtable made = new Hashtable();

			public ucInspector GetInspector(string key, InspectorManager manager)
			{
				// A Hashtable indexer gives null for an unknown key, which triggers creation.
				ucInspector inspector = (ucInspector)made[key];
				if (inspector == null)
				{
					inspector = new ucInspector(manager);
					inspector.Key = key;
					inspector.Caption = key;
					inspector.IsSizable = true;
					made[key] = inspector;
				}
				return inspector;
			}

			static string Inspector(string key, int height)
			{
				// BodyHeight is the height less 25, so A at 100 gets a body of 75.
				return "<Inspector key='" + key + "'><Minimized>False</Minimized><BodyHeight>" + (height - 25) + "</BodyHeight><IsSizeable>True</IsSizeable><MinHeight>40</MinHeight><Height>" + height + "</Height></Inspector>";
			}

			public XmlElement GetDefaultConfig()
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml("<Trays><Tray name='ucOne' key='One' caption='One' tabCaption='One'>" + Inspector("A", 100) + Inspector("B", 60) + Inspector("C", 80)
					+ "</Tray><Tray name='ucTwo' key='Two' caption='Two' tabCaption='Two'>" + Inspector("E", 100) + "</Tray></Trays>");
				return doc.DocumentElement;
			}

			public string[] GetInspectorKeys() { return new[] { "A", "B", "C", "D", "E" }; }
			/// <summary>
			/// Only "Shelf" is translated, which the tray added as "Shelf" shows in its captions.
			/// </summary>
			public string GetTranslatedString(string s) { return s == "Shelf" ? "Regal" : s; }
			public void Dispose() { }
		}

		/// <summary>
		/// A new GUID per instance keeps parallel tests from sharing settings files.
		/// </summary>
		string dir = Path.Combine(Path.GetTempPath(), "inspectors-" + Guid.NewGuid().ToString("N"));
		List<Form> forms = new List<Form>();
		Form form;
		UltraDockManager dock;
		InspectorManager manager;
		List<string> visibility = new List<string>();

		public InspectorTests()
		{
			Directory.CreateDirectory(dir);
			manager = NewManager(out form, out dock);
			// Each entry reads tray key, inspector key, Visible and Minimized.
			manager.InspectorVisibilityChanged += (s, e) => visibility.Add(((ucInspectorTray)s).Key + " " + e.Key + " " + e.Visible + " " + e.Minimized);
		}

		public void Dispose()
		{
			foreach (Form f in forms)
				f.Dispose();
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// The manager gets a Panel that fills a 600 by 500 form as its parent and the form as its
		/// dock host. The host is shown and kept in forms so Dispose can release it.
		/// </summary>
		InspectorManager NewManager(out Form host, out UltraDockManager dockManager)
		{
			host = new Form();
			host.ClientSize = new Size(600, 500);
			Panel parent = new Panel();
			parent.Dock = DockStyle.Fill;
			host.Controls.Add(parent);
			dockManager = new UltraDockManager();
			dockManager.HostControl = host;
			InspectorData data = new InspectorData(new Factory());
			data.InspectorFilename = Path.Combine(dir, "InspectorSettings.xml");
			data.DockFilename = Path.Combine(dir, "DockSettings.xml");
			data.TopMargin = 4;
			InspectorManager inspectorManager = new InspectorManager(parent, dockManager, data);
			host.Show();
			forms.Add(host);
			return inspectorManager;
		}

		static ucInspector In(InspectorManager m, string tray, string key)
		{
			return m.GetTray(tray).GetInspector(key);
		}

		static T Part<T>(object owner, string name)
		{
			return (T)Ui.Field(owner, name);
		}

		/// <summary>
		/// Saves first, so the file lists the tray's inspectors in their current order.
		/// </summary>
		string[] SavedOrder(string tray)
		{
			manager.Save();
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(dir, "InspectorSettings.xml"));
			return doc.SelectNodes("/Trays/Tray[@key='" + tray + "']/Inspector").Cast<XmlElement>().Select(e => e.GetAttribute("key")).ToArray();
		}

		[Fact]
		public void LoadSaveAndRestoreTheLayout()
		{
			manager.Load();
			Assert.Equal(2, manager.TrayCount());
			Assert.Equal(1, dock.DockAreas.Count);
			Assert.False(dock.ControlPanes["One"].Pinned);
			// After the default load, tray One is docked unpinned and tray Two is hidden.
			Assert.False(dock.ControlPanes["Two"].IsVisible);
			In(manager, "One", "A").Collapse();
			In(manager, "One", "B").Height = 90;
			dock.DockAreas[0].Size = new Size(300, 300);
			manager.Save();

			Form form2;
			UltraDockManager dock2;
			// A second manager on the same directory must rebuild what the first saved.
			InspectorManager manager2 = NewManager(out form2, out dock2);
			manager2.Load();
			Assert.Equal(new[] { "One", "Two" }, new[] { manager2.GetTray(0).Key, manager2.GetTray(1).Key });
			Assert.True(In(manager2, "One", "A").IsMinimized);
			Assert.Equal(90, In(manager2, "One", "B").Height);
			Assert.Equal(3, manager2.GetTray("One").Inspectors.Count);
			Assert.True(dock2.DockAreas[0].Contains(dock2.ControlPanes["Two"], false));
			Assert.False(dock2.ControlPanes["Two"].Pinned);
			Assert.Equal(new Size(300, 300), dock2.DockAreas[0].Size);
			foreach (string key in new[] { "One", "Two" })
				Assert.Equal(new[] { new Size(264, 10), new Size(264, 10) }, new[] { dock2.ControlPanes[key].MinimumSize, dock2.ControlPanes[key].FlyoutSize });

			// A dock file with a foreign root leaves the inspector state loaded from its own file,
			// but the dock area falls back to 200 by 200.
			File.WriteAllText(Path.Combine(dir, "DockSettings.xml"), "<Other/>");
			manager2.Load();
			Assert.True(In(manager2, "One", "A").IsMinimized);
			Assert.Equal(new Size(200, 200), dock2.DockAreas[0].Size);

			// An unreadable inspector file brings back the defaults: A expanded and B at its
			// default 60.
			File.WriteAllText(Path.Combine(dir, "InspectorSettings.xml"), "not a settings file");
			manager2.Load();
			Assert.False(In(manager2, "One", "A").IsMinimized);
			Assert.Equal(60, In(manager2, "One", "B").Height);

			manager2.AddTray(true);
			// Restoring the default layout drops the extra tray and keeps pane One.
			manager2.RestoreDefaultLayout();
			Assert.Equal(2, manager2.TrayCount());
			Assert.NotNull(dock2.ControlPanes["One"]);
		}

		[Fact]
		public void ATrayShownByItsTabIsLaidOutAndRemovingItShowsTheNextOne()
		{
			manager.Load();
			ucInspectorTray two = manager.GetTray("Two");
			manager.ShowTray(two);
			Ui.Pump();
			DockAreaPane area = dock.DockAreas[0];
			TabControl tabs = Part<TabControl>(area, "tabs");
			Rectangle tab = tabs.GetTabRect(0);
			// Clicks the first tab with the pointer, which flies tray One out.
			Ui.Pointer(tabs, tab.X + 5, tab.Y + 5, 1);
			// A is placed as E was when its tray flew out.
			Assert.Equal(In(manager, "Two", "E").Left, In(manager, "One", "A").Left);
			// The label is hidden while the tray holds inspectors.
			Assert.False(Part<Label>(manager.GetTray("One"), "addInspectorsLabel").Visible);

			manager.RemoveTray(manager.GetTray("One"));
			// After removing One, the area shows tray Two and its caption.
			Assert.Equal("Two", Part<Label>(area, "caption").Text);
			Assert.True(two.Parent.Visible);
		}

		[Fact]
		public void ShowInspectorPutsItOnTopOfATrayAndHighlightsItsHeader()
		{
			Color headerColor = Color.FromArgb(200, 210, 220);
			manager.InspectorData.InspectorHeader.BaseColor = headerColor;
			manager.Load();
			ucInspector d = manager.GetInspector("D");
			manager.ShowInspector("D");
			// D starts in no tray, so showing it puts it into tray One.
			Assert.Same(manager.GetTray("One"), d.ParentTray);
			// D is first in the saved order, so it was placed on top of the tray.
			Assert.Equal("D", SavedOrder("One")[0]);
			Assert.True(dock.ControlPanes["One"].IsVisible);
			d.Collapse();
			// Showing a collapsed inspector expands it again.
			manager.ShowInspector("D");
			Assert.False(d.IsMinimized);

			Dorviza.BasicControls.DorvizaPanel header = Part<Dorviza.BasicControls.DorvizaPanel>(d, "panHeader");
			// With the extra argument the header takes InspectorHighlight; half a second later it
			// is back to the base colour set at the start.
			manager.ShowInspector("D", 0.2f);
			Assert.Equal(manager.InspectorData.InspectorHighlight, header.PaintSettings.BaseColor);
			Ui.Wait(500);
			Assert.Equal(headerColor, header.PaintSettings.BaseColor);
		}

		// Runs the steps on the dialog that opens, one a timer tick; a message box that a step opens
		// is recorded (all its texts) and closed by a second timer, which ticks while the first waits.
		class DialogDriver
		{
			/// <summary>
			/// Both timers tick every 50 ms.
			/// </summary>
			Timer stepTimer = new Timer(), boxTimer = new Timer();
			Queue<Action<Form>> steps;
			public List<string> Messages = new List<string>();

			public DialogDriver(params Action<Form>[] steps)
			{
				this.steps = new Queue<Action<Form>>(steps);
				stepTimer.Interval = boxTimer.Interval = 50;
				stepTimer.Tick += Step;
				boxTimer.Tick += CloseBox;
				stepTimer.Start();
				boxTimer.Start();
			}

			/// <summary>
			/// The last entry of Application.OpenForms is taken as the topmost form.
			/// </summary>
			static Form Top()
			{
				return Application.OpenForms[Application.OpenForms.Count - 1];
			}

			/// <summary>
			/// Runs a step only when an add or rename dialog is on top. The timer stops first, so
			/// it cannot tick again while a message box from the step is waiting. After the last
			/// step both timers stop.
			/// </summary>
			void Step(object sender, EventArgs e)
			{
				if (Top() is AddTrayForm || Top() is RenameTrayForm)
				{
					stepTimer.Stop();
					steps.Dequeue()(Top());
					if (steps.Count > 0)
						stepTimer.Start();
					else
						boxTimer.Stop();
				}
			}

			/// <summary>
			/// Finds the box by its caption and joins all its private instance string fields with
			/// "|", so tests can search the text.
			/// </summary>
			void CloseBox(object sender, EventArgs e)
			{
				Form top = Top();
				if (top.Text == "Invalid Tray Name")
				{
					Messages.Add(string.Join("|", top.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
						.Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(top))));
					top.Close();
				}
			}
		}

		/// <summary>
		/// Validating the children makes the dialog check the typed name at once.
		/// </summary>
		static void Enter(Form dialog, string name)
		{
			Part<TextBox>(dialog, "inspectorNameTextBox").Text = name;
			dialog.ValidateChildren();
		}

		[Fact]
		public void AddRenameAndRemoveTrays()
		{
			manager.Load();
			// Trays added without a dialog are numbered Tray 1, Tray 2, and the second gets the
			// pane key "Tray2".
			Assert.Equal("Tray 1", manager.AddTray(true).Caption);
			Assert.Equal("Tray 2", manager.AddTray(true).Caption);
			Assert.NotNull(dock.ControlPanes["Tray2"]);

			manager.MaxInspectorTrayNameLength = 10;
			// The five answers are a duplicate name, a name with "&", spaces only, 12 characters
			// where 10 are allowed, and finally "Mine", added with every inspector.
			DialogDriver driver = new DialogDriver(
				f => Enter(f, "One"), f => Enter(f, "a&b"), f => Enter(f, "  "), f => Enter(f, "Far too long"),
				f =>
				{
					Enter(f, "Mine");
					Ui.Call(Part<Button>(f, "allButton"), "OnClick", EventArgs.Empty);
					Ui.Call(Part<Button>(f, "addButton"), "OnClick", EventArgs.Empty);
				});
			ucInspectorTray mine = manager.AddTray(false);
			Assert.Equal(4, driver.Messages.Count);
			Assert.Contains("already exists", driver.Messages[0]);
			Assert.Contains("cannot be blank", driver.Messages[1]);
			Assert.Contains("cannot be blank", driver.Messages[2]);
			Assert.Contains("characters long: 10", driver.Messages[3]);
			Assert.Equal("Mine", mine.Caption);
			// The all button moved all five inspectors into the new tray, which left One empty.
			Assert.Equal(5, mine.Inspectors.Count);
			Assert.Empty(manager.GetTray("One").Inspectors);

			driver = new DialogDriver(f => Enter(f, "Two"), f =>
			{
				Enter(f, "Renamed");
				Ui.Call(Part<Button>(f, "renameButton"), "OnClick", EventArgs.Empty);
			});
			// Renaming changes the pane's text and tab text but keeps its key "Mine".
			Assert.True(manager.RenameTray(mine));
			Assert.Contains("already exists", driver.Messages.Single());
			Assert.Equal("Renamed", dock.ControlPanes["Mine"].Text);
			Assert.Equal("Renamed", dock.ControlPanes["Mine"].TextTab);

			manager.RemoveTray(mine);
			Assert.Null(dock.ControlPanes["Mine"]);
			// Two default trays and Tray 1 and Tray 2 remain.
			Assert.Equal(4, manager.TrayCount());
			Assert.False(form.Contains(mine));

			ucInspectorTray shelf = manager.AddTray("Shelf", "Shelf", "Shelf");
			Assert.Equal(new[] { "Regal", "Regal" }, new[] { shelf.Caption, shelf.TabCaption });
		}

		[Fact]
		public void InspectorCollapsesClosesAndResizes()
		{
			manager.Load();
			manager.ShowTray(manager.GetTray("One"));
			ucInspector a = In(manager, "One", "A");
			ToolTip tips = Part<ToolTip>(a, "toolTip1");
			Label title = Part<Label>(a, "labTitle");
			Assert.Equal("Click to collapse, drag to move", tips.GetToolTip(title));
			Ui.Call(title, "OnClick", EventArgs.Empty);
			// Clicking the title collapses A to 26, the header height.
			Assert.Equal(26, a.Height);
			Ui.Call(Part<Control>(a, "butMinimize"), "OnClick", EventArgs.Empty);
			Assert.Equal(100, a.Height);

			Panel grip = Part<Panel>(a, "panSizeGrip");
			Ui.Mouse(grip, "OnMouseDown", MouseButtons.Left, 1, 5, 1);
			// Dragging the grip 30 pixels down from y 1 to 31 takes A from 100 to 130.
			Ui.Mouse(grip, "OnMouseMove", MouseButtons.Left, 0, 5, 31);
			Assert.Equal(130, a.Height);
			// Dragging far above the grip stops at the inspector's MinHeight of 40.
			Ui.Mouse(grip, "OnMouseMove", MouseButtons.Left, 0, 5, -150);
			Ui.Mouse(grip, "OnMouseUp", MouseButtons.Left, 1, 5, -150);
			Assert.Equal(40, a.Height);

			Ui.Call(Part<Control>(a, "butClose"), "OnClick", EventArgs.Empty);
			Assert.Null(manager.GetTray("One").GetInspector("A"));
			// The last entry is from the close, where A is no longer visible.
			Assert.Equal(new[] { "One A True True", "One A True False", "One A True False", "One A True False", "One A False True" }, visibility);
		}

		[Fact]
		public void DraggingAHeaderMovesItOnePlacePerBand()
		{
			manager.Load();
			ucInspectorTray tray = manager.GetTray("One");
			manager.ShowTray(tray);
			Control panel = Part<Control>(tray, "panInspectors");
			// Builds a move drag carrying inspector key "B" at height y within the inspector
			// panel.
			Func<int, DragEventArgs> at = y =>
			{
				Point p = panel.PointToScreen(new Point(10, y));
				return new DragEventArgs(new DataObject(DataFormats.Text, "B"), 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move);
			};
			// Entering records the band around B; leaving it above or below moves B one place.
			Ui.Call(panel, "OnDragEnter", at(100));
			Assert.Equal(new[] { 54, 208 }, new[] { (int)Ui.Field(tray, "_dragLowY"), (int)Ui.Field(tray, "_dragHighY") });
			// Y 50 is above the band's low edge of 54, so B moves up one place.
			Ui.Call(panel, "OnDragOver", at(50));
			Assert.Equal(new[] { "B", "A", "C" }, SavedOrder("One"));
			// Y 300 is below the band, so the drop moves B down one place, back between A and C.
			Ui.Call(panel, "OnDragOver", at(300));
			Ui.Call(panel, "OnDragDrop", at(300));
			Assert.Equal(new[] { "A", "B", "C" }, SavedOrder("One"));
		}

		[Fact]
		public void UIScaleRaisesMinimumPaneWidthsAndRemoveUndoesTheFactor()
		{
			manager.Load();
			// The factor raises every pane's minimum and actual width to 450.
			manager.ApplyUIScaleFactor(new SizeF(9, 19.5f));
			foreach (DockableControlPane pane in dock.ControlPanes)
				Assert.Equal(new[] { 450, 450 }, new[] { pane.MinimumSize.Width, pane.Size.Width });
			manager.RemoveUIScaleFactor(new SizeF(9, 19.5f));
			// After the first factor is removed, the smaller factor leaves the minimum at 450.
			manager.ApplyUIScaleFactor(new SizeF(6, 13));
			foreach (DockableControlPane pane in dock.ControlPanes)
				Assert.Equal(450, pane.MinimumSize.Width);
		}

		[Fact]
		public void RemoveInspectorKeepsTheDrawOrderOnTheSamePanes()
		{
			manager.Load();
			ucInspectorTray tray = manager.GetTray("One");
			// Inserting C at 0 moves it from the end to the top.
			tray.InsertInspector("C", 0);
			Assert.Equal(new[] { "C", "A", "B" }, SavedOrder("One"));
			tray.RemoveInspector(tray.GetInspector("A"));
			Assert.Equal(new[] { "C", "B" }, SavedOrder("One"));
		}

		[Fact]
		public void DepersistNeedsEveryChildAndHiddenPanesCountAsMinimized()
		{
			XmlDocument doc = new XmlDocument();
			// The element has no Height child, so depersisting must fail with the generic message.
			doc.LoadXml("<Inspector key='A'><Minimized>False</Minimized><BodyHeight>75</BodyHeight><IsSizeable>True</IsSizeable><MinHeight>40</MinHeight></Inspector>");
			Exception error = Assert.Throws<Exception>(() => new ucInspector(manager).XDepersist(doc.DocumentElement));
			Assert.Equal("Error depersisting Inspector.", error.Message);
			// A hidden inspector counts as minimized even when false is passed for minimized.
			Assert.True(new InspectorVisibilityEventArgs("A", false, false).Minimized);
		}
	}
}
