using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace Dorviza.Localization 
{	
	/// <summary>
	///   A class for localizing text, ex: to provide different language
	///   versions of your user interface.
	/// </summary>
	public class LocalizedStrings
	{
		///<summary>
		///This primatively serves as a facacde so that later you
		///can make a call to get the the value of key and not
		///have to worry about the resource manager or
		///cultureinfo objects.
		///Assumes that the string resource
		///file is in the assembly of the calling object.
		///</summary>
		///<param name="string_resource_name">The name of the assembly with the string resources.
		///For example: Dorviza.InspectorManagement.UCInspector.Strings
		///</param>
		public LocalizedStrings(String string_resource_name)
		{  
			// Resources are looked up in the assembly that contains this class, not in the
			// assembly of whoever creates it.
			this._resourceManager = new ResourceManager(string_resource_name,
				Assembly.GetExecutingAssembly());
			// The culture is captured once here, so later changes to the thread's culture do not
			// affect lookups made through this instance.
			this._cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;        
		}
		
		// A facade to get multilanguage strings
		///<summary>
		///Ask for the value of the key. Use CultureInfo to change the
		///culture to ask for the value in another.
		///</summary>
		public string LS(string key)
		{
			// A key with no entry in the resource file returns null rather than throwing.
			return _resourceManager.GetString(key, _cultureInfo);			
		}
		        
		// members
		private ResourceManager _resourceManager; // points to .resx file
		private CultureInfo _cultureInfo;			// specifies the culture							
	} // eof Localize, just provide a single facade to this class for now
}
