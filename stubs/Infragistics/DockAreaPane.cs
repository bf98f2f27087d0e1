// Stand-in for the docking library's DockAreaPane (an area docked at one edge of the host that
// shows its panes as tabs) and DockableControlPane (one control shown in an area).
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinDock
{
	public class DockAreaPane
	{
		// The width (or height) an unpinned area collapses to: a strip with a button per pane.
		private const int kStripSize = 24;

		private string key;
		private DockedLocation location;
		private Size size = new Size(200, 200);
		private bool pinned = true;
		private DockableControlPane flyoutPane;
		private PanesCollection panes;
		private DockAreaSettings settings = new DockAreaSettings();
		private Panel panel = new Panel();
		private Label caption = new Label();
		private TabControl tabs = new TabControl();
		private Panel strip = new Panel();

		internal DockAreaPane(DockedLocation location, string key)
		{
			this.key = key;
			this.location = location;
			panes = new PanesCollection(this);
			panel.Dock = location == DockedLocation.DockedLeft ? DockStyle.Left : location == DockedLocation.DockedRight ? DockStyle.Right : location == DockedLocation.DockedTop ? DockStyle.Top : DockStyle.Bottom;
			caption.Dock = DockStyle.Top;
			caption.Height = 20;
			caption.TextAlign = ContentAlignment.MiddleLeft;
			tabs.Dock = DockStyle.Fill;
			tabs.SelectedIndexChanged += new EventHandler(tabs_SelectedIndexChanged);
			strip.Dock = IsVertical ? (location == DockedLocation.DockedRight ? DockStyle.Right : DockStyle.Left) : (location == DockedLocation.DockedBottom ? DockStyle.Bottom : DockStyle.Top);
			strip.Width = strip.Height = kStripSize;
			strip.Visible = false;
			panel.Controls.Add(tabs);
			panel.Controls.Add(caption);
			panel.Controls.Add(strip);
			settings.Appearance.Changed += new EventHandler(appearance_Changed);
			LayoutArea();
		}

		internal Panel Panel
		{
			get { return panel; }
		}

		internal string Key
		{
			get { return key; }
		}

		internal DockedLocation Location
		{
			get { return location; }
		}

		internal bool IsPinned
		{
			get { return pinned; }
		}

		private bool IsVertical
		{
			get { return location == DockedLocation.DockedLeft || location == DockedLocation.DockedRight; }
		}

		public ChildPaneStyle ChildPaneStyle { get; set; }

		public PanesCollection Panes
		{
			get { return panes; }
		}

		public DockAreaSettings Settings
		{
			get { return settings; }
		}

		// The area's size while pinned.
		public Size Size
		{
			get { return size; }
			set { size = value; LayoutArea(); }
		}

		public bool Contains(DockableControlPane pane, bool recursive)
		{
			return panes.IndexOf(pane) != -1;
		}

		// Collapses the area to a strip at the host's edge until one of its panes is flown out.
		public void Unpin()
		{
			pinned = false;
			flyoutPane = null;
			LayoutArea();
		}

		// Under Mono a page that moves into the selected place stays hidden, and a control covered
		// by its own children is not repainted when its page is shown, so both are done here.
		internal void Select(DockableControlPane pane)
		{
			tabs.SelectedTab = pane.Page;
			caption.Text = pane.Text;
			pane.Page.Show();
			pane.Control.Invalidate();
		}

		internal void Flyout(DockableControlPane pane)
		{
			flyoutPane = pane;
			Select(pane);
			LayoutArea();
		}

		internal void PaneTextChanged(DockableControlPane pane)
		{
			pane.Page.Text = pane.TextTab;
			pane.StripButton.Text = pane.TextTab;
			if (tabs.SelectedTab == pane.Page)
				caption.Text = pane.Text;
		}

		internal void Attach(DockableControlPane pane)
		{
			pane.Page.Controls.Add(pane.Control);
			pane.Control.Dock = DockStyle.Fill;
			tabs.TabPages.Add(pane.Page);
			strip.Controls.Add(pane.StripButton);
			pane.StripButton.BringToFront();
			PaneTextChanged(pane);
			Select(pane);
			LayoutArea();
		}

		internal void Detach(DockableControlPane pane)
		{
			tabs.TabPages.Remove(pane.Page);
			strip.Controls.Remove(pane.StripButton);
			if (flyoutPane == pane)
				flyoutPane = null;
			// Mono raises no SelectedIndexChanged when the selected page is removed.
			tabs_SelectedIndexChanged(tabs, EventArgs.Empty);
			LayoutArea();
		}

		// A strip button flies its pane out, or takes it back in when it is already out.
		internal void StripButtonClicked(DockableControlPane pane)
		{
			if (flyoutPane == pane)
				Unpin();
			else
				Flyout(pane);
		}

		private void LayoutArea()
		{
			bool open = pinned || flyoutPane != null;
			int extent = kStripSize;
			if (open)
			{
				Size openSize = pinned ? size : flyoutPane.FlyoutSize;
				extent = (IsVertical ? openSize.Width : openSize.Height) + (pinned ? 0 : kStripSize);
			}
			if (IsVertical)
				panel.Width = extent;
			else
				panel.Height = extent;
			strip.Visible = !pinned;
			tabs.Visible = open;
			caption.Visible = open;
		}

		private void tabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			foreach (DockableControlPane pane in panes)
				if (pane.Page == tabs.SelectedTab)
					Select(pane);
		}

		private void appearance_Changed(object sender, EventArgs e)
		{
			panel.BackColor = settings.Appearance.BackColor;
		}
	}

	public class DockAreaSettings
	{
		private Appearance appearance = new Appearance();

		public Appearance Appearance
		{
			get { return appearance; }
		}

		public UIElementBorderStyle BorderStylePane { get; set; }
	}

	public class PanesCollection : IEnumerable
	{
		private DockAreaPane area;
		private ArrayList panes = new ArrayList();

		internal PanesCollection(DockAreaPane area)
		{
			this.area = area;
		}

		internal int IndexOf(DockableControlPane pane)
		{
			return panes.IndexOf(pane);
		}

		// A pane is in one area at a time: adding it here takes it out of the one it was in.
		public void Add(DockableControlPane pane)
		{
			if (pane.DockAreaPane != null)
				pane.DockAreaPane.Panes.Remove(pane.Key);
			panes.Add(pane);
			pane.DockAreaPane = area;
			area.Attach(pane);
		}

		public void Remove(string key)
		{
			foreach (DockableControlPane pane in panes)
			{
				if (pane.Key == key)
				{
					panes.Remove(pane);
					pane.DockAreaPane = null;
					area.Detach(pane);
					return;
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			return panes.GetEnumerator();
		}
	}

	public class DockableControlPane
	{
		private string key;
		private string text;
		private string textTab;
		private Control control;
		private TabPage page = new TabPage();
		private Button stripButton = new Button();

		internal DockableControlPane(string key, string text, Control control)
		{
			this.key = key;
			this.text = text;
			this.textTab = text;
			this.control = control;
			stripButton.Dock = DockStyle.Top;
			stripButton.Height = 80;
			stripButton.Click += new EventHandler(stripButton_Click);
		}

		internal string Key
		{
			get { return key; }
		}

		internal Control Control
		{
			get { return control; }
		}

		internal TabPage Page
		{
			get { return page; }
		}

		internal Button StripButton
		{
			get { return stripButton; }
		}

		public string Text
		{
			get { return text; }
			set { text = value; TextChanged(); }
		}

		public string TextTab
		{
			get { return textTab; }
			set { textTab = value; TextChanged(); }
		}

		public Size Size { get; set; }

		public Size MinimumSize { get; set; }

		public Size FlyoutSize { get; set; }

		public DockAreaPane DockAreaPane { get; internal set; }

		public bool Pinned
		{
			get { return DockAreaPane != null && DockAreaPane.IsPinned; }
		}

		public DockedState DockedState
		{
			get { return DockAreaPane != null ? DockedState.Docked : DockedState.Floating; }
		}

		// True while its control is on screen: in an open area, on the selected tab.
		public bool IsVisible
		{
			get { return DockAreaPane != null && control.Visible; }
		}

		public void Show()
		{
			if (DockAreaPane != null)
				DockAreaPane.Select(this);
		}

		public void Activate()
		{
			Show();
			control.Focus();
		}

		public void Flyout(bool animate, bool activate)
		{
			if (DockAreaPane != null)
				DockAreaPane.Flyout(this);
			if (activate)
				control.Focus();
		}

		private void TextChanged()
		{
			if (DockAreaPane != null)
				DockAreaPane.PaneTextChanged(this);
		}

		private void stripButton_Click(object sender, EventArgs e)
		{
			DockAreaPane.StripButtonClicked(this);
		}
	}
}
