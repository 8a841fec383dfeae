/*
 * Generic comparers that take two values of one type and return a pair: first whether the operator
 * is supported, then the comparison result. NumericComparer handles all six operators through
 * IEquatable and IComparable. FloatNumericComparer does the same for float but with approximate
 * equality. EqualityComparer and ReferenceComparer handle only Equals and NotEquals and reject
 * null operands, and InvalidComparer supports nothing. An operator outside the handled set leaves
 * both flags false, so callers can tell an unsupported operator from a false result.
 */
using System;
using UnityEngine;

namespace BelnoRio.Variable
{

    public class NumericComparer<T> : IVariableComparer<T> where T : IEquatable<T>, IComparable<T>
    {

        public (bool, bool) Compare(CompareOperator _operator, T _lh, T _rh)
        {
            var support = false;
            var result = false;

            switch (_operator)
            {
                case CompareOperator.Equals:
                    // Equals goes through IEquatable<T>.Equals, so for ints 3 and 3 it is true.
                    result = _lh.Equals(_rh);
                    support = true;
                    break;

                case CompareOperator.NotEquals:
                    result = !_lh.Equals(_rh);
                    support = true;
                    break;

                case CompareOperator.LessThan:
                    // The sign of CompareTo drives every ordering case: for 2 and 5 it is
                    // negative, so LessThan and LessThanOrEquals are true.
                    result = _lh.CompareTo(_rh) < 0;
                    support = true;
                    break;

                case CompareOperator.GreaterThan:
                    result = _lh.CompareTo(_rh) > 0;
                    support = true;
                    break;

                case CompareOperator.LessThanOrEquals:
                    result = _lh.CompareTo(_rh) <= 0;
                    support = true;
                    break;

                case CompareOperator.GreaterThanOrEquals:
                    result = _lh.CompareTo(_rh) >= 0;
                    support = true;
                    break;
            }

            return (support, result);
        }
    }

    public class FloatNumericComparer : IVariableComparer<float>
    {
        public (bool, bool) Compare(CompareOperator _operator, float _lh, float _rh)
        {
            var support = false;
            var result = false;

            switch (_operator)
            {
                case CompareOperator.Equals:
                    // Equality uses Mathf.Approximately's tolerance while the ordering cases use
                    // exact CompareTo, so 1f and 1.0000001f count as Equals and also as LessThan.
                    result = Mathf.Approximately(_lh, _rh);
                    support = true;
                    break;

                case CompareOperator.NotEquals:
                    result = !Mathf.Approximately(_lh, _rh);
                    support = true;
                    break;

                case CompareOperator.LessThan:
                    result = _lh.CompareTo(_rh) < 0;
                    support = true;
                    break;

                case CompareOperator.GreaterThan:
                    result = _lh.CompareTo(_rh) > 0;
                    support = true;
                    break;

                case CompareOperator.LessThanOrEquals:
                    result = _lh.CompareTo(_rh) <= 0;
                    support = true;
                    break;

                case CompareOperator.GreaterThanOrEquals:
                    result = _lh.CompareTo(_rh) >= 0;
                    support = true;
                    break;
            }

            return (support, result);
        }
    }

    public class EqualityComparer<T> : IVariableComparer<T> where T : IEquatable<T>
    {
        public (bool, bool) Compare(CompareOperator _operator, T _lh, T _rh)
        {
            var support = false;
            var result = false;

            // For a value type T such as bool this null test is never true; for strings, a null on
            // either side makes the operator unsupported.
            if (_lh == null || _rh == null)
                return (false, false);

            switch (_operator)
            {
                case CompareOperator.Equals:
                    result = _lh.Equals(_rh);
                    support = true;
                    break;

                case CompareOperator.NotEquals:
                    result = !_lh.Equals(_rh);
                    support = true;
                    break;
            }

            return (support, result);
        }
    }

    public class ReferenceComparer<T> : IVariableComparer<T> where T : class
    {
        public (bool, bool) Compare(CompareOperator _operator, T _lh, T _rh)
        {
            var support = false;
            var result = false;

            if (_lh == null || _rh == null)
                return (false, false);

            switch (_operator)
            {
                case CompareOperator.Equals:
                    // With only a class constraint, == here is reference identity, so two distinct
                    // objects with equal contents count as NotEquals.
                    result = _lh == _rh;
                    support = true;
                    break;

                case CompareOperator.NotEquals:
                    result = _lh != _rh;
                    support = true;
                    break;
            }

            return (support, result);
        }
    }

    public class InvalidComparer<T> : IVariableComparer<T>
    {
        public (bool, bool) Compare(CompareOperator _operator, T _lh, T _rh)
        {
            // Every operator is unsupported, whatever the inputs.
            return (false, false);
        }
    }
}
