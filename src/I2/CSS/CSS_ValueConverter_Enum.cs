/*
 * Parses the style string as a member name of any enum destination, and Enum.Parse throws when no
 * member matches.
 */
using System;
using UnityEngine;


namespace I2.CSS
{
	public class CSS_ValueConverter_Enum : CSS_ValueConverter
	{
		public bool CanConvert(object source, Type destination)
		{
			return destination.IsEnum;
		}

		public object Convert(object source, Type destination, string propName)
		{
			return Enum.Parse(destination, (string)source);
		}
	}
}
