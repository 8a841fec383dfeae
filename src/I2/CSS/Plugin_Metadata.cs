/*
 * Holds constant strings shared by the styling components: a release label and the help addresses
 * that the HelpURL attributes on StyleSkin and StylesGlobalSettings use to link inspector help to
 * the manual pages.
 */
using UnityEngine;

namespace I2.CSS
{
	public class Plugin_Metadata
	{
		public const string CurrentVersion = "1.0.0 f1";
		public const string HelpURL_forum = "http://www.plugin-docs.example/forum";
		public const string HelpURL_Documentation = "http://www.plugin-docs.example/assets/Styles_Manual/Features.html";
		public const string HelpURL_AssetStore = "https://assetstore.unity.com/packages/slug/139360";
		public const string HelpURL_CustomStyle = "http://www.plugin-docs.example/assets/Styles_Manual/UICustomStyleComponent.html";
		public const string HelpURL_GlobalSettings = "http://www.plugin-docs.example/assets/Styles_Manual/GlobalSettings.html";
		public const string HelpURL_Skin = "http://www.plugin-docs.example/assets/Styles_Manual/Skin.html";

	}

}
