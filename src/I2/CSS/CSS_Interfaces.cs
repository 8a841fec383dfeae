/*
 * Contracts for a style rule that filters objects, and for converters that turn style values into
 * target types.
 */
using System;
using UnityEngine;

namespace I2.CSS
{
	public interface CSS_Rule
	{
		bool Merge(CSS_FileReader reader);
		bool AllowObject( Transform tr );
	}
    
	public interface CSS_ValueConverter
	{
		bool CanConvert( object source, Type destination );
		object Convert(object source, Type destination, string propName);
	}
}
