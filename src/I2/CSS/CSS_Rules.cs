#if USE_CSS_STYLES

using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;


namespace I2.CSS
{
	public class TagAttribute : Attribute
	{
		public string Tag;
		public TagAttribute(string tag)
		{
			Tag = tag;
		}
	}

    //-----------------------------------------------
    [Tag("@contains-name")]
    public class CSS_Rule_ContainsNames : CSS_Rule
	{
		public List<string> Names;

		public static CSS_Rule Create(CSS_FileReader reader)
		{
			var rule = new CSS_Rule_ContainsNames();
			if (!rule.Merge( reader ))
				return null;
			return rule;
		}

		public bool Merge(CSS_FileReader reader)
		{
			return reader.ReadList(ref Names);
		}

		public bool AllowObject(Transform tr)
		{
			string name = tr.name;
			foreach (var item in Names)
				if (name.Contains(item))
                    return true;
            return false;
		}
	}

    //-----------------------------------------------
    [Tag("@exclude-cmp")]
    public class CSS_Rule_ExcludeComponents : CSS_Rule
    {
        public List<string> Names;
        public static CSS_Rule Create(CSS_FileReader reader)
        {
            var rule = new CSS_Rule_ExcludeComponents();
            if (!rule.Merge(reader))
                return null;
            return rule;
        }

        public bool Merge(CSS_FileReader reader)
        {
            return reader.ReadList(ref Names);
        }

        public bool AllowObject(Transform tr)
        {
			foreach (var item in Names)
				if (tr.GetComponent(item) != null)
					return false;

			return true;
        }
    }

    //-----------------------------------------------
    [Tag("@exclude-name")]
    public class CSS_Rule_ExcludeNames : CSS_Rule
    {
        public List<string> Names;
        public static CSS_Rule Create(CSS_FileReader reader)
        {
            var rule = new CSS_Rule_ExcludeNames();
            if (!rule.Merge(reader))
                return null;
            return rule;
        }

        public bool Merge(CSS_FileReader reader)
        {
            return reader.ReadList(ref Names);
        }

        public bool AllowObject(Transform tr)
        {
            string name = tr.name;
            foreach (var item in Names)
				if (name.Contains(item))
                    return false;

            return true;
        }
    }

    //-----------------------------------------------
    [Tag("@include-cmp")]
    public class CSS_Rule_IncludeComponents : CSS_Rule
    {
        public List<string> Names;
        public static CSS_Rule Create(CSS_FileReader reader)
        {
            var rule = new CSS_Rule_IncludeComponents();
            if (!rule.Merge(reader))
                return null;
            return rule;
        }

        public bool Merge(CSS_FileReader reader)
        {
            return reader.ReadList(ref Names);
        }

        public bool AllowObject(Transform tr)
        {
			foreach (var item in Names)
				if (tr.GetComponent(item) != null)
					return true;

			return false;
        }
    }
}

#endif
