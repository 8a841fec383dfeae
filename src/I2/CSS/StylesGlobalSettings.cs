/*
 * Project-wide style settings, stored as an asset named GlobalStyles under a Resources folder. The
 * lazily loaded singleton supplies a default skin. The current skin is whichever was opened last,
 * by TimeOfLastUse, among the default skin and every StyleSkin found in the loaded scenes.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace I2.CSS
{
	#region StylesGlobalSettings
	[HelpURL(Plugin_Metadata.HelpURL_GlobalSettings)]
	public class StylesGlobalSettings : ScriptableObject
	{
		public StyleSkinData	GlobalSkinData = new StyleSkinData();

		//=======================================================================
		#region Singleton

		private static StylesGlobalSettings mSingleton;
		public static StylesGlobalSettings singleton
		{
			get {
				// When no such asset exists the result stays null, and the load is tried again on
				// the next access.
				if (mSingleton==null)
					mSingleton = Resources.Load<StylesGlobalSettings>("GlobalStyles");
				return mSingleton;
			}
		}

        #endregion

        //=======================================================================
        public static void LoadGlobalStyles()
        {
			if (singleton==null)
				return;

            GetCurrentSkin().OpenSkinFiles();
        }

        //=======================================================================
        public static StyleSkinData GetCurrentSkin()
        {
			long LastUsedTime = singleton.GlobalSkinData.TimeOfLastUse;
			StyleSkinData bestSkin = singleton.GlobalSkinData;
			var skins = UnityEngine.Object.FindObjectsOfType<StyleSkin>();
			// Only a strictly newer time replaces the choice, so on a tie the global data wins.
			foreach (var skin in skins)
				if (skin.SkinData.TimeOfLastUse > LastUsedTime)
				{
					LastUsedTime = skin.SkinData.TimeOfLastUse;
					bestSkin = skin.SkinData;
				}

			return bestSkin;
        }

		//=======================================================================
		public static UnityEngine.Object GetCurrentSkinGameObject()
		{
			long LastUsedTime = singleton.GlobalSkinData.TimeOfLastUse;
			// Makes the same choice as GetCurrentSkin but returns the owner: the settings asset or
			// the StyleSkin component.
			UnityEngine.Object bestSkin = singleton;
			var skins = UnityEngine.Object.FindObjectsOfType<StyleSkin>();
			foreach (var skin in skins)
				if (skin.SkinData.TimeOfLastUse > LastUsedTime)
				{
					LastUsedTime = skin.SkinData.TimeOfLastUse;
					bestSkin = skin;
				}

			return bestSkin;
		}
	}

	#endregion
}
