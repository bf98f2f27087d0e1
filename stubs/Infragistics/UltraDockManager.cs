// Stand-in for Infragistics.Win.UltraWinDock.UltraDockManager: keeps control panes by key, docks
// areas of them on the host control, and saves and loads that layout as XML.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Infragistics.Win.UltraWinDock
{
	public enum DockedLocation { DockedLeft, DockedRight, DockedTop, DockedBottom }

	public enum DockedState { Docked, Floating }

	/// <summary>
	/// Only TabGroup exists in this stub. The library's ChildPaneStyle also offers split and
	/// sliding groups, which this stub's areas, always shown as tabs, do not support.
	/// </summary>
	public enum ChildPaneStyle { TabGroup }

	public class UltraDockManager : Component
	{
		private ControlPanesCollection controlPanes = new ControlPanesCollection();
		private DockAreasCollection dockAreas;

		public UltraDockManager()
		{
			dockAreas = new DockAreasCollection(this);
		}

		// The form (or other control) whose edges the areas dock to.
		public Control HostControl { get; set; }

		public ControlPanesCollection ControlPanes
		{
			get { return controlPanes; }
		}

		public DockAreasCollection DockAreas
		{
			get { return dockAreas; }
		}

		/// <summary>
		/// The layout is written in this stub's own small XML format, with one DockArea element per
		/// area and one Pane element per pane, not in the library's format. A file saved by one
		/// cannot be loaded by the other.
		/// </summary>
		public void SaveAsXML(string path)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("DockLayout");
			doc.AppendChild(root);
			for (int i = 0; i < dockAreas.Count; i++)
			{
				DockAreaPane area = dockAreas[i];
				XmlElement areaElement = doc.CreateElement("DockArea");
				areaElement.SetAttribute("key", area.Key);
				areaElement.SetAttribute("location", area.Location.ToString());
				areaElement.SetAttribute("pinned", area.IsPinned.ToString());
				areaElement.SetAttribute("size", SizeText(area.Size));
				foreach (DockableControlPane pane in area.Panes)
				{
					XmlElement paneElement = doc.CreateElement("Pane");
					paneElement.SetAttribute("key", pane.Key);
					paneElement.SetAttribute("text", pane.Text);
					paneElement.SetAttribute("textTab", pane.TextTab);
					paneElement.SetAttribute("size", SizeText(pane.Size));
					paneElement.SetAttribute("minimumSize", SizeText(pane.MinimumSize));
					paneElement.SetAttribute("flyoutSize", SizeText(pane.FlyoutSize));
					areaElement.AppendChild(paneElement);
				}
				root.AppendChild(areaElement);
			}
			doc.Save(path);
		}

		// Rebuilds the saved areas from the panes present; a pane the file names but this manager
		// lacks is left out. A missing file or one that is not a saved layout throws.
		public void LoadFromXML(string path)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			if (doc.DocumentElement.Name != "DockLayout")
				throw new XmlException("Not a dock layout: " + path);
			dockAreas.Clear();
			foreach (XmlElement areaElement in doc.DocumentElement.SelectNodes("DockArea"))
			{
				DockedLocation location = (DockedLocation)Enum.Parse(typeof(DockedLocation), areaElement.GetAttribute("location"));
				DockAreaPane area = dockAreas.Add(location, areaElement.GetAttribute("key"));
				area.Size = ParseSize(areaElement.GetAttribute("size"));
				foreach (XmlElement paneElement in areaElement.SelectNodes("Pane"))
				{
					DockableControlPane pane = controlPanes[paneElement.GetAttribute("key")];
					if (pane == null)
						continue;
					pane.Text = paneElement.GetAttribute("text");
					pane.TextTab = paneElement.GetAttribute("textTab");
					pane.Size = ParseSize(paneElement.GetAttribute("size"));
					pane.MinimumSize = ParseSize(paneElement.GetAttribute("minimumSize"));
					pane.FlyoutSize = ParseSize(paneElement.GetAttribute("flyoutSize"));
					area.Panes.Add(pane);
				}
				if (!bool.Parse(areaElement.GetAttribute("pinned")))
					area.Unpin();
			}
		}

		private static string SizeText(Size size)
		{
			return size.Width + "," + size.Height;
		}

		private static Size ParseSize(string text)
		{
			string[] parts = text.Split(',');
			return new Size(int.Parse(parts[0]), int.Parse(parts[1]));
		}
	}

	public class ControlPanesCollection : IEnumerable
	{
		private ArrayList panes = new ArrayList();

		public DockableControlPane Add(string key, string text, Control control)
		{
			DockableControlPane pane = new DockableControlPane(key, text, control);
			panes.Add(pane);
			return pane;
		}

		// Null for a key no pane has.
		public DockableControlPane this[string key]
		{
			get
			{
				foreach (DockableControlPane pane in panes)
					if (pane.Key == key)
						return pane;
				return null;
			}
		}

		public void Remove(string key)
		{
			panes.Remove(this[key]);
		}

		public IEnumerator GetEnumerator()
		{
			return panes.GetEnumerator();
		}
	}

	public class DockAreasCollection
	{
		private UltraDockManager manager;
		private ArrayList areas = new ArrayList();

		internal DockAreasCollection(UltraDockManager manager)
		{
			this.manager = manager;
		}

		public DockAreaPane this[int index]
		{
			get { return (DockAreaPane)areas[index]; }
		}

		public int Count
		{
			get { return areas.Count; }
		}

		// A new area docks outside the ones already on the host.
		public DockAreaPane Add(DockedLocation location, string key)
		{
			DockAreaPane area = new DockAreaPane(location, key);
			areas.Add(area);
			if (manager.HostControl != null)
			{
				manager.HostControl.Controls.Add(area.Panel);
				area.Panel.SendToBack();
			}
			return area;
		}

		public void Clear()
		{
			foreach (DockAreaPane area in areas)
			{
				if (area.Panel.Parent != null)
					area.Panel.Parent.Controls.Remove(area.Panel);
			}
			areas.Clear();
		}
	}
}
