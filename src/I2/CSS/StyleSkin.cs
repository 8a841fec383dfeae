/*
 * Scene component that holds one skin's settings and free-form notes shown in the inspector.
 */
using UnityEngine;

namespace I2.CSS
 {
	#region StyleSkin
	[HelpURL(Plugin_Metadata.HelpURL_Skin)]
	public class StyleSkin : MonoBehaviour
	{
		[TextArea]
		public string Notes;

		public StyleSkinData SkinData = new StyleSkinData();
	}
	#endregion
}
