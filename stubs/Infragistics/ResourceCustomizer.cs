// Stand-in for Infragistics.Shared.ResourceCustomizer and the docking library's Resources class:
// keeps the customized strings the library hands to it.
using System.Collections;

namespace Infragistics.Shared
{
	public class ResourceCustomizer
	{
		private Hashtable strings = new Hashtable();

		public void SetCustomizedString(string name, string text)
		{
			strings[name] = text;
		}
	}
}

namespace Infragistics.Win.UltraWinDock
{
	public static class Resources
	{
		private static Infragistics.Shared.ResourceCustomizer customizer = new Infragistics.Shared.ResourceCustomizer();

		public static Infragistics.Shared.ResourceCustomizer Customizer
		{
			get { return customizer; }
		}
	}
}
