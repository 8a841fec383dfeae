/*
 * Lets a variable compare its own value with an untyped operand.
 */
using System.Collections.Generic;

namespace BelnoRio.Variable
{
    public interface IVariableComparable
    {
        (bool, bool) Evaluate(CompareOperator _operator, object _value, Dictionary<string, object> _parameters = null);
    }
}
