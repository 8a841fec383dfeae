/*
 * A plain data holder with no logic: one bundle name plus a list of bundle names, held in public
 * fields so Unity and Newtonsoft.Json can serialize it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using Newtonsoft.Json;
using UnityEngine;

namespace PELTARO.Game
{
    /// <summary>
    /// AssetBundle间有动态引用关系, 这里记录被引用的静态AB包名, 静态AB会在依赖引用管理器加载.
    /// 
    /// 以及, 静态动态的引用关系.
    /// 
    /// 由于序列化问题, 这里在编译器中记录的是AB名字.
    /// 
    /// </summary>
    [Serializable]
    public struct DynamicToStaticDependencyStruct
    {
        public string abName;
        public List<string> staticRefAbNameList;
    }
}
