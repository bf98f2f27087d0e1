using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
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

		// Holds a key ("ctrl", "shift") down in the X server, with the pointer over the test form so
		// that Windows Forms sees it too, while the action runs.
		public static void Hold(string keys, Action action)
		{
			Xdotool("mousemove 300 200");
			Xdotool("keydown " + keys);
			try
			{
				Thread.Sleep(100);
				Pump();
				action();
			}
			finally
			{
				Xdotool("keyup " + keys);
				Pump();
			}
		}

		static void Xdotool(string args)
		{
			Process.Start("xdotool", args).WaitForExit();
		}

		// Moves the real pointer to a point of the control and, with a click count, clicks there;
		// then lets the X events arrive.
		public static void Pointer(Control control, int x, int y, int clicks = 0)
		{
			Point point = control.PointToScreen(new Point(x, y));
			Xdotool("mousemove " + point.X + " " + point.Y + (clicks > 0 ? " click --repeat " + clicks + " 1" : ""));
			Wait(100);
		}

		public static void Key(string keys)
		{
			Xdotool("key " + keys);
			Wait(100);
		}

		// Lets the message loop and its timers run for the given time.
		public static void Wait(int milliseconds)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (watch.ElapsedMilliseconds < milliseconds)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		public static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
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
