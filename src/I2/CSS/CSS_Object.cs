#if USE_CSS_STYLES

using System.Collections.Generic;

namespace I2.CSS
{
	public class CSS_Object : CSS_Element
	{
		public List<string> Parents;
		public List<CSS_Children> Children;
		public List<CSS_Property> Properties = new List<CSS_Property>();
	}
}
#endif
