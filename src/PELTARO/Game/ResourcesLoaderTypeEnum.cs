using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PELTARO.Game
{
    /// <summary>
    /// 虽然样式包使用 AssetDatabase 加载, 但是对应的也采用 AssetBundle 的加载方式
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ResourcesLoaderTypeEnum
    {
        /// <summary>
        /// JSON stores these by name, so renaming a member breaks existing data.
        /// </summary>
        ResourcesLoad, AssetBundle,
    }
}
