#if USE_CSS_STYLES

using System.Collections.Generic;

namespace I2.CSS
{
	public class CSS_File
	{
		public Dictionary<string, CSS_Element> Elements = new Dictionary<string, CSS_Element>();
	}

	public class CSS_Element
	{
	}

	public class CSS_Value : CSS_Element
	{
		public List<string> values = new List<string>();
	}

	public class CSS_Alias : CSS_Value
	{
	}

	public class CSS_Property
	{
		public string Name;
		public object Value;
	}

	public class CSS_Children
	{
		public string Name;
		public List<string> Contains_Name;
		public List<string> Exclude_Name;
		public List<string> Include_Component;  
		public List<string> Exclude_Component;
		public bool SearchRecursive;			// descendant/children

		public List<CSS_Rule> Rules;
		public CSS_Element Value;
	}
}
#endif
