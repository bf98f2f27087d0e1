/*
 * Starts ExampleForm with no settings files, so it builds its default layout, then clicks its menu
 * items by their text. It checks the InspectorManager read from the form's "manager" field after
 * each click.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dorviza.InspectorManagement;
using DorvizaExample;
using Xunit;

namespace Dorviza.Tests
{
	public class ExampleTests
	{
		[Fact]
		public void ExampleLoadsItsTraysAndItsMenuCallsTheManager()
		{
			// Removing earlier settings makes the form load its default layout of two trays.
			File.Delete("InspectorSettings.xml");
			File.Delete("DockSettings.xml");
			using (ExampleForm form = new ExampleForm())
			{
				form.Show();
				Ui.Pump();
				InspectorManager manager = (InspectorManager)Ui.Field(form, "manager");
				Assert.Equal(2, manager.TrayCount());
				// Flattens the drop-down items of every top-level menu, so items are found by text
				// alone.
				ToolStripItem[] items = form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).ToArray();
				items.Single(i => i.Text == "Add tray").PerformClick();
				Assert.Equal("Tray 1", manager.GetTray(2).Caption);
				items.Single(i => i.Text == "Colors").PerformClick();
				Assert.True(manager.GetInspector("Colors").IsVisible());
				// The tray just added is the current one, so removing it brings the count back to
				// 2.
				items.Single(i => i.Text == "Remove current tray").PerformClick();
				Assert.Equal(2, manager.TrayCount());
				items.Single(i => i.Text == "Add tray").PerformClick();
				items.Single(i => i.Text == "Restore default layout").PerformClick();
				Assert.Equal(2, manager.TrayCount());
				form.Close();
				// Closing the form writes the inspector settings file.
				Assert.True(File.Exists("InspectorSettings.xml"));
			}
		}
	}
}
