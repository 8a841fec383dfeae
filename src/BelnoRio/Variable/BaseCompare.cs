/*
 * Declares the comparison vocabulary: a comparer contract with a typed left side, an untyped right
 * side and optional parameters, and/or logic operators, and six compare operators serialized to
 * JSON by name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BelnoRio.Variable
{
    public interface IVariableComparerWithTypeConvert<T>
    {
        (bool, bool) Compare(CompareOperator _operator, T _lh, object _rh, Dictionary<string, object> _parameters = null);
    }

    public enum LogicOperator
    {
        And,
        Or,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum CompareOperator
    {
        Equals,
        NotEquals,
        LessThan,
        GreaterThan,
        LessThanOrEquals,
        GreaterThanOrEquals
    }
}
