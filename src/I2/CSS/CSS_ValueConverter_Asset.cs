/*
 * Loads the Resources path named by the style value for any UnityEngine.Object destination, and
 * yields null when no asset is found.
 */
using UnityEngine;
using System;

namespace I2.CSS
{
	public class CSS_ValueConverter_Asset : CSS_ValueConverter
	{
		public bool CanConvert(object source, Type destination)
		{
			return typeof(UnityEngine.Object).IsAssignableFrom( destination );
		}

		public object Convert(object source, Type destination, string propName)
		{
			return Resources.Load((string)source, destination);
		}
	}
}
