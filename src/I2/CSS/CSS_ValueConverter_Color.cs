/*
 * Converts a string style value for properties whose destination type is Color.
 */
using System;
using UnityEngine;

namespace I2.CSS
{
	public class CSS_ValueConverter_Color : CSS_ValueConverter
	{
		public bool CanConvert(object source, Type destination)
		{
			return destination == typeof(UnityEngine.Color);
		}

		public object Convert(object source, Type destination, string propName)
		{
			if (source==null || !(source is string))
			{
				Debug.LogErrorFormat("Failed to convert '{0}' to Color for property '{1}", source, propName );
				return null;
			}
			
			string sourceString = (string)source;
			Color color;
			// TryParseHtmlString accepts forms such as "#FF8800", "#FF880080" or a name like
			// "red". Anything else is logged and returns null, as does a non-string source.
			if (ColorUtility.TryParseHtmlString(sourceString, out color))
				return color;
			
			Debug.LogErrorFormat ("Invalid color format when applying property {0}={1}", propName, (string)source);
			return null;
		}
	}
}
