/*
 * Adapters that take a typed left value and an untyped right value, convert the right side to the
 * left side's type, and pass both to the generic comparers, which return a (supported, result)
 * pair. Integers and booleans accept either the native type or a parseable string, floats go
 * through ParsableObject.TryParse, and strings require a string. The list comparer chooses
 * contains, count or indexed-element mode from the parameter dictionary and reuses the integer,
 * boolean and element comparers. ParsableObjectComparer tries bool, int, float, string list and
 * then string, using the first type that both sides parse as.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BelnoRio.Variable
{
    public class IntegerComparer : IVariableComparerWithTypeConvert<int>
    {
        private static NumericComparer<int> numericComparer = new NumericComparer<int>();

        public (bool, bool) Compare(CompareOperator _operator, int _lh, object _rh, Dictionary<string, object> _parameters = null)
        {
            // Unparseable strings and values of any other type are logged, and the comparison then
            // runs against 0, so Equals with 0 on the left still reports (true, true).
            var rh = 0;
            if (_rh is int)
            {
                rh = (int)_rh;
            }
            else if (_rh is string)
            {
                if (!int.TryParse((string)_rh, out rh))
                {
                    Debug.LogError("[IntegerComparer Compare] the compare string value cannot parse to int, please check");
                    rh = 0;
                }
            }
            else
            {
                Debug.LogError("[IntegerComparer Compare] invalid compare value, please check");
            }
            return numericComparer.Compare(_operator, _lh, rh);
        }
    }

    public class FloatComparer : IVariableComparerWithTypeConvert<float>
    {
        /// <summary>
        /// Equality here uses an approximate tolerance, while ordering is exact.
        /// </summary>
        private static FloatNumericComparer numericComparer = new FloatNumericComparer();

        public (bool, bool) Compare(CompareOperator _operator, float _lh, object _rh, Dictionary<string, object> _parameters = null)
        {
            var(parsed, result) = ParsableObject.TryParse<float>(_rh);
            // When parsing fails, the error is logged and the left side is compared with 0f
            // instead.
            var rh = 0f;
            if (parsed)
            {
                rh = result;
            }
            else
            {
                Debug.LogError("[FloatComparer Compare] the compare string: " + _rh + " cannot parse to float, please check");
            }
            return numericComparer.Compare(_operator, _lh, rh);
        }
    }

    public class BooleanComparer : IVariableComparerWithTypeConvert<bool>
    {
        /// <summary>
        /// Only Equals and NotEquals are supported, so ordering operators on booleans come back as
        /// (false, false).
        /// </summary>
        private static EqualityComparer<bool> equalityComparer = new EqualityComparer<bool>();

        public (bool, bool) Compare(CompareOperator _operator, bool _lh, object _rh, Dictionary<string, object> _parameters = null)
        {
            // Unparseable strings and inputs that are neither bool nor string fall back to false,
            // so Equals with a false left side then yields (true, true).
            bool rh = false;
            if (_rh is bool)
            {
                rh = (bool)_rh;
            }
            else if (_rh is string)
            {
                if (!bool.TryParse((string)_rh, out rh))
                {
                    Debug.LogError("[BooleanComparer Compare] the compare string value cannot parse to bool, please check");
                    rh = false;
                }
            }
            else
            {
                Debug.LogError("[BooleanComparer Compare] invalid compare value, please check");
            }
            return equalityComparer.Compare(_operator, _lh, rh);
        }
    }

    public class StringVariableComparer : IVariableComparerWithTypeConvert<string>
    {
        /// <summary>
        /// Equality only; a null left side makes the result (false, false).
        /// </summary>
        private static EqualityComparer<string> equalityComparer = new EqualityComparer<string>();

        public (bool, bool) Compare(CompareOperator _operator, string _lh, object _rh, Dictionary<string, object> _parameters = null)
        {
            // A right side that is not a string, including null, is reported as unsupported rather
            // than compared.
            if (_rh is string)
            {
                string rh = (string)_rh;

                // the compare value "Empty" matches an empty string
                if (rh == "Empty" && _lh == "")
                    rh = "";

                return equalityComparer.Compare(_operator, _lh, rh);
            }
            Debug.LogError("[StringComparer Evaluate] invalid compare value, please check");
            return (false, false);
        }
    }

    public abstract class ListVariableComparer<T> : IVariableComparerWithTypeConvert<List<T>>
    {
        /// <summary>
        /// Parameter keys read by Compare: the contains and count keys must map to bool values
        /// because they are cast directly, the index key to an int, and the contains-value key to a
        /// T.
        /// </summary>
        public const string VARIABLE_LIST_INDEX_KEY = "listIndex";
        public const string VARIABLE_LIST_CONTAINS_KEY = "listContains";
        public const string VARIABLE_LIST_COUNT_KEY = "listCount";
        public const string VARIABLE_LIST_CONTAINS_VALUE = "listContainsValue";

        /// <summary>
        /// Per-instance comparers reused for count mode (list count against _rh as an integer) and
        /// contains mode (membership against _rh as a bool).
        /// </summary>
        private IntegerComparer countComparer = new IntegerComparer();
        private BooleanComparer containsComparer = new BooleanComparer();

        public (bool, bool) Compare(CompareOperator _operator, List<T> _lh, object _rh, Dictionary<string, object> _parameters = null)
        {
            if (_lh == null)
            {
                Debug.LogError("[ListVariableComparer<T> Compare] input list is null, please check");
                return (false, false);
            }

            var index = 0;
            var isContainsOp = false;
            var isCountOp = false;
            T containValue = default(T);

            // Modes are exclusive and checked in order: contains beats count, and count beats
            // index. A missing or false flag falls through, and with no parameters element 0 is
            // compared.
            if (_parameters != null)
            {
                if (_parameters.ContainsKey(VARIABLE_LIST_CONTAINS_KEY) && (bool)_parameters[VARIABLE_LIST_CONTAINS_KEY])
                {
                    isContainsOp = true;
                    // If the value to look for is absent or is not a T, the search uses
                    // default(T), which is null for strings.
                    if (_parameters.ContainsKey(VARIABLE_LIST_CONTAINS_VALUE) && _parameters[VARIABLE_LIST_CONTAINS_VALUE] is T)
                    {
                        containValue = (T)_parameters[VARIABLE_LIST_CONTAINS_VALUE];
                    }
                }
                else if (_parameters.ContainsKey(VARIABLE_LIST_COUNT_KEY) && (bool)_parameters[VARIABLE_LIST_COUNT_KEY])
                {
                    isCountOp = true;
                }
                else if (_parameters.ContainsKey(VARIABLE_LIST_INDEX_KEY) && _parameters[VARIABLE_LIST_INDEX_KEY] is int)
                {
                    index = (int)_parameters[VARIABLE_LIST_INDEX_KEY];
                }
            }

            if (isContainsOp)
            {
                // Example: list ["a","b"], contains value "b", _rh "true", Equals: Contains gives
                // true, the parsed right side is true, and the result is (true, true).
                return containsComparer.Compare(_operator, _lh.Contains(containValue), _rh);
            }

            if (isCountOp)
            {
                // Example: three items, _rh "2", GreaterThan: 3 > 2 gives (true, true).
                return countComparer.Compare(_operator, _lh.Count, _rh);
            }

            // An empty list, or an index at or past Count, is reported as unsupported with a
            // warning instead of being read.
            if (_lh.Count <= index)
            {
                Debug.LogWarning("[ListVariableComparer<T> Compare] index out of range, please check");
                return (false, false);
            }

            return CompareWithTypeConvert(_operator, _lh[index], _rh);
        }

        /// <summary>
        /// Subclasses compare one element with _rh; the parameter dictionary is not passed on to
        /// them.
        /// </summary>
        public abstract (bool, bool) CompareWithTypeConvert(CompareOperator _operator, T _lh, object _rh);
    }

    public class StringListVariableComparer : ListVariableComparer<string>
    {
        private static StringVariableComparer stringComparer = new StringVariableComparer();

        public override (bool, bool) CompareWithTypeConvert(CompareOperator _operator, string _lh, object _rh)
        {
            return stringComparer.Compare(_operator, _lh, _rh);
        }
    }

    public class FloatListVariableComparer : ListVariableComparer<float>
    {
        private static FloatComparer floatComparer = new FloatComparer();

        public override (bool, bool) CompareWithTypeConvert(CompareOperator _operator, float _lh, object _rh)
        {
            return floatComparer.Compare(_operator, _lh, _rh);
        }
    }

    public class ParsableObjectComparer : IVariableComparerWithTypeConvert<ParsableObject>
    {
        private static BooleanComparer boolComparer = new BooleanComparer();
        private static StringVariableComparer stringComparer = new StringVariableComparer();
        private static IntegerComparer intComparer = new IntegerComparer();
        private static FloatComparer floatComparer = new FloatComparer();
        private static StringListVariableComparer stringListVariableComparer = new StringListVariableComparer();

        public (bool, bool) Compare(CompareOperator _operator, ParsableObject _lh, object _rh, Dictionary<string, object> _parameters = null)
        {
            ParsableObject leftHandValue = _lh;
            // _rh must be a ParsableObject; any other non-null type makes this cast throw.
            ParsableObject rightHandValue = (ParsableObject)_rh;

            // The order of attempts matters: a pair that parses as bool is never tried as int, and
            // an int pair never reaches the float comparer with its approximate equality.
            var (lhBool_parsed, lhBool) = leftHandValue.TryParse<bool>();
            var (rhBool_parsed, rhBool) = rightHandValue.TryParse<bool>();
            if (lhBool_parsed && rhBool_parsed)
            {
                // _parameters is passed through, but the scalar comparers ignore it.
                return boolComparer.Compare(_operator, lhBool, rhBool, _parameters);
            }

            var (lhInt_parsed, lhInt) = leftHandValue.TryParse<int>();
            var (rhInt_parsed, rhInt) = rightHandValue.TryParse<int>();
            if (lhInt_parsed && rhInt_parsed)
            {
                return intComparer.Compare(_operator, lhInt, rhInt, _parameters);
            }

            var (lhFloat_parsed, lhFloat) = leftHandValue.TryParse<float>();
            var (rhFloat_parsed, rhFloat) = rightHandValue.TryParse<float>();
            if (lhFloat_parsed && rhFloat_parsed)
            {
                return floatComparer.Compare(_operator, lhFloat, rhFloat, _parameters);
            }

            // list<string>
            var (lhList_parsed, lhList) = leftHandValue.TryParse<List<string>>();
            // Ordering operators on two lists come back unsupported, because the boolean comparer
            // handles only Equals and NotEquals.
            var (rhList_parsed, rhList) = rightHandValue.TryParse<List<string>>();
            if (lhList_parsed && rhList_parsed)
            {
                // Two lists are equal when they hold the same items in the same order.
                return boolComparer.Compare(_operator, lhList.SequenceEqual(rhList), true, _parameters);
            }

            // normal case: string
            return stringComparer.Compare(_operator, leftHandValue.Parse<string>(), rightHandValue.Parse<string>(), _parameters);
        }
    }
}
