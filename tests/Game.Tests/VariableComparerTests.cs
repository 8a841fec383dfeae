/*
 * Checks the variable comparers, each returning a pair whose first item says whether the
 * comparison could be made and whose second item gives its result. Logged scans the captured error
 * messages, so a test can confirm that a failed conversion both logs and falls back. Numbers
 * convert the right side from strings, booleans and strings only test equality, lists compare by
 * index, contains or count, ParsableObject compares both sides as a type they both parse to, and
 * custom variables pick a comparer from their value type.
 */
using System.Collections.Generic;
using BelnoRio.Variable;
using UnityEngine;
using Xunit;

public class VariableComparerTests : GameTest
{
    private static bool Logged(string text)
    {
        return Debug.Messages.Exists(m => m.type == LogType.Error && m.message.Contains(text));
    }

    [Fact]
    public void NumbersCompareWithTheirRightSideConverted()
    {
        var ints = new IntegerComparer();
        Assert.Equal((true, true), ints.Compare(CompareOperator.LessThan, 3, 5));
        Assert.Equal((true, true), ints.Compare(CompareOperator.GreaterThanOrEquals, 5, "5"));
        // An unparsable string falls back to 0 on the right side, so 0 equals "five" and the call
        // still counts as made, with an error logged.
        Assert.Equal((true, true), ints.Compare(CompareOperator.Equals, 0, "five"));
        Assert.True(Logged("[IntegerComparer Compare] the compare string value cannot parse to int"));
        // A double on the right is not accepted for integers: the call counts as made but the
        // result is false, and an error is logged.
        Assert.Equal((true, false), ints.Compare(CompareOperator.Equals, 5, 5.0));
        Assert.True(Logged("[IntegerComparer Compare] invalid compare value"));

        var floats = new FloatComparer();
        Assert.Equal((true, true), floats.Compare(CompareOperator.Equals, 0.1f + 0.2f, "0.3"));
        Assert.Equal((true, false), floats.Compare(CompareOperator.NotEquals, 2f, 2L));
        // An unparsable right side falls back to a value below 0.5, so GreaterThan holds, and the
        // failure is logged.
        Assert.Equal((true, true), floats.Compare(CompareOperator.GreaterThan, 0.5f, "nothing"));
        Assert.True(Logged("[FloatComparer Compare] the compare string: nothing cannot parse to float"));
    }

    [Fact]
    public void BooleansAndStringsCompareOnlyForEquality()
    {
        var bools = new BooleanComparer();
        Assert.Equal((true, true), bools.Compare(CompareOperator.Equals, true, "True"));
        // false equals "yes" because an unparsable string falls back to false, with an error
        // logged.
        Assert.Equal((true, true), bools.Compare(CompareOperator.Equals, false, "yes"));
        Assert.True(Logged("[BooleanComparer Compare] the compare string value cannot parse to bool"));
        // Ordering operators are not supported for booleans, so both flags are false.
        Assert.Equal((false, false), bools.Compare(CompareOperator.LessThan, false, true));

        var strings = new StringVariableComparer();
        // "Empty" on the right matches the empty string, so "" equals it and "a" does not.
        Assert.Equal((true, true), strings.Compare(CompareOperator.Equals, "", "Empty"));
        Assert.Equal((true, true), strings.Compare(CompareOperator.NotEquals, "a", "Empty"));
        // A null left side or a non-string right side cannot be compared at all.
        Assert.Equal((false, false), strings.Compare(CompareOperator.Equals, null, "a"));
        Assert.Equal((false, false), strings.Compare(CompareOperator.Equals, "1", 1));
        Assert.True(Logged("[StringComparer Evaluate] invalid compare value"));
    }

    [Fact]
    public void ListsCompareByContainsCountOrIndex()
    {
        var lists = new StringListVariableComparer();
        var list = new List<string> { "a", "b" };

        Assert.Equal((true, true), lists.Compare(CompareOperator.Equals, list, "a"));
        Assert.Equal((true, true), lists.Compare(CompareOperator.Equals, list, "b",
            new Dictionary<string, object> { { "listIndex", 1 } }));
        // With listContains the right side is the expected truth of the list holding
        // listContainsValue: "true" for "b" succeeds, while true for the absent "c" is made but
        // false.
        Assert.Equal((true, true), lists.Compare(CompareOperator.Equals, list, "true",
            new Dictionary<string, object> { { "listContains", true }, { "listContainsValue", "b" } }));
        Assert.Equal((true, false), lists.Compare(CompareOperator.Equals, list, true,
            new Dictionary<string, object> { { "listContains", true }, { "listContainsValue", "c" } }));
        // With listCount the count 2 is compared with 3, so LessThan holds.
        Assert.Equal((true, true), lists.Compare(CompareOperator.LessThan, list, "3",
            new Dictionary<string, object> { { "listCount", true } }));

        // An index past the end, 2 in a two-item list, cannot be compared.
        Assert.Equal((false, false), lists.Compare(CompareOperator.Equals, list, "a",
            new Dictionary<string, object> { { "listIndex", 2 } }));
        Assert.Equal((false, false), lists.Compare(CompareOperator.Equals, null, "a"));
        Assert.True(Logged("[ListVariableComparer<T> Compare] input list is null"));
    }

    [Fact]
    public void ParsableObjectsCompareAsTheFirstTypeBothSidesParseTo()
    {
        ParsableObject Wrap(object value)
        {
            var wrapped = new ParsableObject();
            wrapped.Set(value);
            return wrapped;
        }
        var parsables = new ParsableObjectComparer();

        // Both sides are read as one shared type: "true" and true match as booleans, "3" and 10L
        // compare as numbers, and "2.5" and 2.5 match as numbers.
        Assert.Equal((true, true), parsables.Compare(CompareOperator.Equals, Wrap("true"), Wrap(true)));
        Assert.Equal((true, true), parsables.Compare(CompareOperator.LessThan, Wrap("3"), Wrap(10L)));
        Assert.Equal((true, true), parsables.Compare(CompareOperator.Equals, Wrap("2.5"), Wrap(2.5)));
        Assert.Equal((true, true), parsables.Compare(CompareOperator.Equals, Wrap("abc"), Wrap("abc")));
        // Text supports only equality, so GreaterThan on two strings fails both flags.
        Assert.Equal((false, false), parsables.Compare(CompareOperator.GreaterThan, Wrap("abc"), Wrap("abd")));
        // A JSON-style list string parses to a list and matches the real list element by element.
        Assert.Equal((true, true), parsables.Compare(CompareOperator.Equals, Wrap("[\"a\", \"b\"]"), Wrap(new List<string> { "a", "b" })));
        Assert.Equal((true, true), parsables.Compare(CompareOperator.NotEquals, Wrap("[\"a\", \"b\"]"), Wrap("[\"a\", \"c\"]")));

        var variable = new ParsableObjectVariable("p");
        variable.Value = Wrap(7L);
        // The variable compares its stored value with the argument through the same rules as the
        // comparer.
        Assert.Equal((true, true), variable.Evaluate(CompareOperator.Equals, Wrap("7")));
    }

    [Fact]
    public void CustomVariablesCompareByTheirValueType()
    {
        int stored = 4;
        // The getter is called on each evaluation, so setting stored to 6 is seen by the next
        // comparison, and "4" is converted before comparing.
        var number = new CustomVariable<int>("n", key => stored);
        Assert.Equal((true, true), number.Evaluate(CompareOperator.Equals, "4"));
        stored = 6;
        Assert.Equal((true, true), number.Evaluate(CompareOperator.GreaterThan, 5));

        var names = new CustomVariable<List<string>>("l", key => new List<string> { "x" });
        Assert.Equal((true, true), names.Evaluate(CompareOperator.Equals, "1",
            new Dictionary<string, object> { { "listCount", true } }));

        var other = new CustomVariable<double>("d", key => 1.0);
        // double has no comparer for custom variables, so the call is not made and an error is
        // logged.
        Assert.Equal((false, false), other.Evaluate(CompareOperator.Equals, 1.0));
        Assert.True(Logged("[CustomVariable Evaluate] Invalid custom type, cannot compare"));

        // Built without a setter, the variable ignores the assignment, keeps reading 1 from its
        // getter and logs a warning.
        var readOnly = new NoKeyCustomVar<int>(key => 1);
        readOnly.Value = 2;
        Assert.Equal(1, readOnly.Value);
        Assert.Contains(Debug.Messages, m => m.type == LogType.Warning && m.message.Contains("without SetValue Func"));
    }
}
