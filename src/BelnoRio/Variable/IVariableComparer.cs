/*
 * Same-type comparison that returns operator support and result.
 */
using UnityEngine;

namespace BelnoRio.Variable
{
    public interface IVariableComparer<T>
    {
        (bool, bool) Compare(CompareOperator _operator, T _lh, T _rh);
    }
}
