using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary> 游戏存档参数。游戏存档的路径/生物密钥/存档文件名 </summary>
public static class GameDataParams
{
    /// <summary> 正式版的存档 DataEdition 键值 </summary>
    public const string SAVE_DATA_EDITION_RELEASE = "Release";
    /// <summary> Prologue 建议版的存档 DataEdition 键值 </summary>
    public const string SAVE_DATA_EDITION_PROLOGUE = "Prologue";


    /// <summary> Prologue版在发布前的正式存档version </summary>
    public const int BEFORE_RELEASE_PROLOGUE_SAVE_DATA_VERSION = 3;
    /// <summary> 公布开发版内存优化前的正式存档version </summary>
    public const int BEFORE_RELEASE_IN_DEV_MEMORY_OPTI_VERSION = 4;

    /// <summary> 发售版的正式存档version </summary>
    public const int RELEASE_SAVE_DATA_VERSION = 5;


    /// <summary>
    /// Both builders are filled once on first read and then reused, so the paths are fixed for the
    /// rest of the process.
    /// </summary>
    private static StringBuilder dataSavePathSb;
    private static StringBuilder savePathRootSb;

    /// <summary>. 存档根路径的子路径_Main </summary>
    private const string SAVE_DATA_MAIN = "Main";

    /// <summary>. 存档根路径的子路径_Demo </summary>
    private const string SAVE_DATA_DEMO = "Demo";

    /// <summary>. 存档加密使用的密钥 </summary>
    public static string View => Boot.GrowBack("`oc\\\u007F`{\u0081pd{j_ckyVnervcXrjcvk|dZ\u0010K6j^jmGx^SWwqm[pDlYpg3egNT[gnMrj\\naFk<lmcaB^HPbcmgPvcSX_BivprUIkVklET}GztJAjj[h8SUZjlU@pPjYmj|qxSXqfYmKmPkhTa[c_\u007FHgw{VuAdBmgU{J~unNdublRvo^Ckbk@t{MxfBsK`gXRw9slK8lvsEhm}NmKgojQeRJu_hSa?`k[LyXpgmWN^iq{MdhLcpl?gtjwif[ef6QX[`ZJAOejvk\\otxQgobiHRinOX_^gn@ibs9glrkt_9i!").Substring(0, 32);

    /// <summary>. 游戏数据文件路径 </summary>
    public static string DataSavePath
    {
        // With IfEncrypted true this yields "Main" + separator + "savedata.dat"; were it false,
        // the name would be "savedataCheat.dat", keeping the two kinds of file apart.
        get
        {
            if (dataSavePathSb == null)
            {
                dataSavePathSb = new StringBuilder();
                dataSavePathSb.Append(SaveDataPathRoot).Append(SAVE_DATA_NAME);

                if (!IfEncrypted)
                    dataSavePathSb.Append("Cheat");

                dataSavePathSb.Append(SAVE_DATA_EXTENTION);
            }
            return dataSavePathSb.ToString();
        }
    }
    /// <summary>. 存档根路径 </summary>
    static string SaveDataPathRoot {
        // Cached like DataSavePath; the root is only the relative "Main" folder, and the persist
        // tool adds the absolute base.
        get
        {
        
            if (savePathRootSb == null)
            {
                savePathRootSb = new StringBuilder();
                savePathRootSb.Append(SAVE_DATA_MAIN).Append(Path.DirectorySeparatorChar);
            }
            return savePathRootSb.ToString();
        }
    }

    /// <summary>. 存档文件名 </summary>
    public const string SAVE_DATA_NAME = "savedata";

    /// <summary>. 玩家首选项存档文件名 </summary>
    public const string PLAYER_PREF_NAME = "playerPref";

    /// <summary>. 存档文件后缀 </summary>
    public const string SAVE_DATA_EXTENTION = ".dat";

    /// <summary> 为 false 时存档文件名包含 Cheat。</summary>
    public static bool IfEncrypted => true;

    /// <summary> 存档Version </summary>
    public static int CurSaveDataVersion => RELEASE_SAVE_DATA_VERSION;

    /// <summary> 存档DataEdition </summary>
    public static string CurSaveDataEdition => SAVE_DATA_EDITION_RELEASE;
}
