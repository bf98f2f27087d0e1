/*
 * Creates inspectors by key, supplies their default XML configuration and translates display
 * strings.
 */
using System.Xml;

namespace Dorviza.InspectorManagement
{
	public interface IInspectorFactory
	{
		ucInspector GetInspector(string key, InspectorManager manager);
		XmlElement GetDefaultConfig();
		string [] GetInspectorKeys();
		string GetTranslatedString(string s);
		void Dispose();
	}
}
