/*
 * Describes one skin: the style files to read and the global styles to apply.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace I2.CSS
{
	#region StyleSkinData
	[Serializable]
	public class StyleSkinData
	{
		public string[]			StyleFiles;
		public GlobalStyle[]	GlobalStyles;

		public long			TimeOfLastUse;

		public static StringBuilder sb_Log;

        //=======================================================================
        public void OpenSkinFiles()
        {
			// The timestamp lets StylesGlobalSettings.GetCurrentSkin treat the most recently
			// opened skin as current. Each open first clears every file and element the manager
			// holds, then reads each listed file.
			TimeOfLastUse = System.DateTime.Now.Ticks;

            // Reset Files
            CSS_Manager.singleton.ReleaseMemory();

            // Read all the Skin Files
            foreach (var filename in StyleFiles)
                CSS_Manager.singleton.OpenFile(filename);
        }

		//=======================================================================
		public void ApplyStylesToScene(bool log=false)
		{
		}
    }

    #endregion
}
