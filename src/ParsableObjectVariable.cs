/*
 * Stores a ParsableObject under a key and compares it through ParsableObjectComparer. Each write
 * stores a new ParsableObject filled from the input's Object, not the caller's instance, and null
 * is stored as null.
 */
using BelnoRio.Variable;
using UnityEngine;

/// <summary>
/// use this to store json or object data
/// </summary>
public class ParsableObjectVariable : ValueVariable<ParsableObject>, IVariableComparable
{
    protected static ParsableObjectComparer comparer = new ParsableObjectComparer();
    public ParsableObjectVariable(string _key) : base(_key)
    {
    }

    protected override void Set(ParsableObject targetValue)
    {
        try
        {
            if (targetValue == null)
                value = null;
            else
            {
                //remove reference
                value = new ParsableObject();
                value.Set(targetValue.Object);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
            Debug.LogError(string.Format("Key: {0} Value: {1} inputValue: {2} T.Type: {3} value.Type: {4}", Key, Value, value, typeof(ParsableObject), value.GetType()));
        }
    }

    public (bool, bool) Evaluate(CompareOperator _compareOperator, object _value, System.Collections.Generic.Dictionary<string, object> _parameters = null)
    {
        // _parameters is ignored, and _value must be a ParsableObject because the comparer casts
        // it.
        return comparer.Compare(_compareOperator, Value, _value);
    }
}
