using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dorviza.Tests
{
	// Shows controls on a real form under the X server and sends them input through their own
	// protected On* methods, as the message loop would.
	static class Ui
	{
		public static Form Show(params Control[] controls)
		{
			Form form = new Form();
			form.ClientSize = new Size(600, 400);
			form.StartPosition = FormStartPosition.Manual;
			form.Location = new Point(0, 0);
			form.Controls.AddRange(controls);
			form.Show();
			Pump();
			return form;
		}

		public static void Pump()
		{
			for (int i = 0; i < 5; i++)
				Application.DoEvents();
		}

		public static void Call(Control control, string method, params object[] args)
		{
			control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
				.Invoke(control, args);
		}

		public static void Mouse(Control control, string method, MouseButtons button, int clicks, int x, int y)
		{
			Call(control, method, new MouseEventArgs(button, clicks, x, y, 0));
		}
	}
}
