#if USE_CSS_STYLES

using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace I2.CSS
{
	public class CSS_Manager
	{
		private static CSS_Manager mSingleton;
		public static CSS_Manager singleton
		{
			get {
				if (mSingleton==null)
					Reload();
				return mSingleton;
			}
		}

		//******************************************************************************************
		public Dictionary<string, CSS_File>	Files = new Dictionary<string, CSS_File>();
		public Dictionary<string,CSS_Element>	Elements = new Dictionary<string, CSS_Element>();


		//******************************************************************************************
		public static CSS_Element GetElement( string elementName )
		{
			CSS_Element element;
			if (singleton.Elements.TryGetValue(elementName, out element))
				return element;
			return null;
		}

		//******************************************************************************************
		public static void Reload()
		{
			mSingleton = new CSS_Manager();
			StyleManager.LoadAllConverters();
			StylesGlobalSettings.LoadGlobalStyles();
		}

		//******************************************************************************************
		public CSS_File OpenFile(string filename)
		{
			if (filename.StartsWith("Assets/"))
				filename = filename.Substring(7);

			var file = GetFile(filename);
			if (file != null)
				return file;

			return CSS_FileReader.ReadFile( filename );
		}

		//******************************************************************************************
		public CSS_File GetFile(string filename)
		{
			CSS_File file;
			if (Files.TryGetValue(filename, out file))
				return file;
			return null;
		}

		//******************************************************************************************
		public void ReleaseMemory()
		{
			Files.Clear();
			Elements.Clear();
		}

		public static void GetElementsUsedBy(CSS_Element element, List<CSS_Element> results)
		{
			if (element is CSS_Value)
			{
				var values = (element as CSS_Value).values;
				foreach (var item in values)
				{
					var usedElement = GetElement(item);
					if (usedElement != null && !results.Contains(usedElement))
					{
						results.Add(usedElement);
						GetElementsUsedBy(usedElement, results);
					}
				}
				return;
			}

			if (element is CSS_Object)
			{
				var css_object = element as CSS_Object;
				if ( css_object.Parents != null )
				{
					foreach (var item in css_object.Parents)
					{
						var usedElement = GetElement(item);
						if (usedElement != null && !results.Contains(usedElement))
						{
							results.Add(usedElement);
							GetElementsUsedBy(usedElement, results);
						}
					}
				}
				if ( css_object.Children != null )
				{
					foreach (var item in css_object.Children)
					{
						var css_value = item.Value as CSS_Value;
						if (css_value != null)
						{
							foreach (var itemInVal in css_value.values)
							{
								var usedElement = GetElement(itemInVal);
								if (usedElement != null && !results.Contains(usedElement))
								{
									results.Add(usedElement);
									GetElementsUsedBy(usedElement, results);
								}
							}
						}
					}
				}
				return;
			}
		}
	}
}

#endif
