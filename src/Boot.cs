/*
 * Reads a JSON boot config from Resources once and caches it, answering whether content is
 * encrypted, whether to decrypt and which resources edition is set. Two string properties come
 * from passing long literals through GrowBack, which shifts each UTF-32 byte against the Scene
 * string, then cut to fixed lengths. StringToByte applies a separate fixed byte shift.
 */
using Newtonsoft.Json;
using System.Text;

using UnityEngine;

public class Boot
{
    public const string BOOT_CONFIG_PATH = "ResourcesLoad/BootConfig";
    private static readonly string NAME_SAVE_DATA_ENCRYPT_IN_EDITOR = "SaveDataEncryptInEditorName";

    private static BootConfig bootConfig = null;

    private static bool testConfigEncryptInEditor = false;

    public static bool NeedDescrypt
    {
        get
        {
            // Every getter calls InitBootConfig first, so bootConfig is never null by the time it
            // is read.
            InitBootConfig();
            // Outside the editor this follows the config alone; inside the editor it also needs
            // testConfigEncryptInEditor.
            return bootConfig.encrypted &&
                (!Application.isEditor ||
                (Application.isEditor && testConfigEncryptInEditor));
        }
    }

    public static bool NeedEncrypt
    {
        get
        {
            InitBootConfig();
            return bootConfig.encrypted;
        }
    }

    public static bool TestEncryptSaveData => false;

    public static string ResourcesEdition 
    {
        get
        {
            InitBootConfig();
            return bootConfig.resourcesEdition;
        }
    }

    private static void InitBootConfig()
    {
        // Loads only on first use; later calls reuse the cached instance.
        if (bootConfig == null)
        {
            TextAsset bootConfigText = Resources.Load<TextAsset>(Boot.BOOT_CONFIG_PATH);
            try
            {
                // A missing asset makes bootConfigText null, so reading .text throws here and
                // lands in the catch as well.
                bootConfig = (BootConfig)JsonConvert.DeserializeObject(bootConfigText.text, typeof(BootConfig));
            }
            catch (System.Exception e)
            {
                Debug.LogError("[Boot IsEncrypted] Failed to deserialize boot config file, exception: " + e);
                // The fallback is a default BootConfig: encrypted is false and resourcesEdition is
                // null.
                bootConfig = new BootConfig();
            }
        }
    }

    /// <summary>
    /// Substring throws if GrowBack returns fewer than 32 characters; Building needs at least 16.
    /// </summary>
    public static string Flower => GrowBack("fcX`o[o~\u007FkgfWciiX|ynlcl}jS\u0080h\u007FkZ\u001DK6j^jmGx^SWwqm[pDlYpg3egNT[gnMrj\\naFk<lmcaB^HPbcmgPvcSX_BivprUIkVklET}GztJAjj[h8SUZjlU@pPjYmj|qxSXqfYmKmPkhTa[c_\u007FHgw{VuAdBmgU{J~unNdublRvo^Ckbk@t{MxfBsK`gXRw9slK8lvsEhm}NmKgojQeRJu_hSa?`k[LyXpgmWN^iq{MdhLcpl?gtjwif[ef6QX[`ZJAOejvk\\otxQgobiHRinOX_^gn@ibs9glrkt_9i").Substring(0,32);
    public static string Building => GrowBack("lf\\TyVjxuvjgd]ms6Hdmg^JroSZsykgVCiZbjNbm@TXkdWa{lflQp=igd`[nX\\dmfc[qbAbnJT\\VmVKTNlTMcx2ojM\\qg[eMcfrc]kNyIt=tfaqiE[\\qjS@b`f~MjiikyFeda\\qPkI\\idnAhye]jzvkK_biTVteOqlPrwBvGhed8v6t^NSi|eEeqsX\\\\wgu\\jSGo`glqOlmeEuckf[a]fTWaHej5[qTGvoUl_ivlc6NmkqrC2essou@vp]QXaeTScOcDhZt`wNonm7eYXqpn@p").Substring(0, 16);
    public static string Scene => "IGDzSx69TlpbZBn0t7Ms2dDP2uqi7Ocv2B6G5sAsxXnPLnt9mEo8lXD3iXqLVGhEzMdJJtd9hvuYcufXG4vlhiwGCnUsKtGRl3TdYnRoj1t2ktgZyyYkhuDIqDse5UgijvQCtrlqDfzO";

    public static string GrowBack(string tree)
    {
        string root = tree;

        byte[] rootByte = Encoding.UTF32.GetBytes(root);
        byte[] sceneByte = Encoding.UTF32.GetBytes(Scene);
        byte[] leafByte = new byte[rootByte.Length];
        for (int i = 0; i < rootByte.Length; i++)
        {
            // Each byte loses the matching Scene byte mod 29, with Scene repeated as needed; e.g.
            // 100 with Scene byte 73 gives 100 - 15 = 85, then 104 after adding 19.
            int temp = rootByte[i] - (sceneByte[i % sceneByte.Length] % 29); 
            if (temp != 0)
            {
                temp += 19;
            }
            // The cast keeps only the low 8 bits, so negative or large values wrap around.
            leafByte[i] = (byte)temp;
        }

        return Encoding.UTF32.GetString(leafByte);
    }

    public static byte[] StringToByte(string targetStr, bool confuse)
    {
        byte[] targetByte = Encoding.Default.GetBytes(targetStr);
        byte[] encryptByte = new byte[targetByte.Length];
        for (int i = 0; i < targetByte.Length; i++)
        {
            if (targetByte[i] == 0)
            {
                encryptByte[i] = (byte)(targetByte[i] + 53);
            }
            else
            {
                // Additions wrap past 255, e.g. 200 + 79 stores 23.
                encryptByte[i] = (byte)(targetByte[i] + 79);
            }
        }
        return encryptByte;
    }
}

/// <summary>
/// Field names must match the JSON keys in the boot config asset.
/// </summary>
[System.Serializable]
public class BootConfig
{
    public bool encrypted;
    public string resourcesEdition;
}
