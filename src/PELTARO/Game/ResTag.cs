/*
 * Resource tag values, written to JSON as their names rather than as numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PELTARO.Game
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ResTag
    {
        System, Game, Event, zhCN, enUS, ja
    }
}
