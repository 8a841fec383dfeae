/*
 * Tests the scripting layer. VarMgr reads, writes and fills in variables that live in a VarDictMgr
 * or on a Flowchart, and it calls flowchart blocks as functions. ScriptMgr runs the blocks
 * registered under an event name, and it runs a block found by flowchart and block name. The J3
 * and J4 tests boot the whole container and check that nothing logged after the boot is an error
 * or exception. The other VarMgr tests build a VarMgr over a fresh VarDictMgr with NewVarMgr. The
 * file also checks that MsgMgr dispatch survives removal during a call, and checks ParsableObject
 * and StringObjectDictionary conversions, reading log output through Debug.Messages.
 */
using System;
using System.Collections.Generic;
using Fungus;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ScriptTests : GameTest
{
    /// <summary>
    /// Searches the whole Debug.Messages list by log type and substring, so a match may come from
    /// any earlier message, not only from the last call.
    /// </summary>
    private static bool Logged(LogType type, string text)
    {
        return Debug.Messages.Exists(m => m.type == type && m.message.Contains(text));
    }

    /// <summary>
    /// Injects the dictionary before Init, so variables registered on varDictMgr after this returns
    /// are still read through the returned VarMgr, as the tests below rely on.
    /// </summary>
    private static VarMgr NewVarMgr(VarDictMgr varDictMgr)
    {
        var varMgr = new VarMgr();
        varMgr.Inject(varDictMgr);
        varMgr.Init();
        return varMgr;
    }

    // J3: a script sets and reads variables, fills {$x} and calls a flowchart block as a function.
    [Fact]
    public void VariablesSubstitutionAndBlockCallsThroughTheBootedVarMgr()
    {
        var container = Boot();
        // The message count after booting marks where this test's own messages start; the final
        // assertion checks only that slice.
        var booted = Debug.Messages.Count;
        var varMgr = container.Resolve<VarMgr>();
        container.Resolve<VarDictMgr>().Register(new ValueVariable<int>("hp", 5));

        // The string "3" is parsed as an integer and added to the registered 5, giving the 8
        // checked next.
        varMgr.SetValueByString("hp", "3", SetOperator.Add, VarTypeEnum.Integer, null);
        Assert.Equal(8, varMgr.Get<int>("hp").Value);
        // {$hp} is replaced by the current value, 8.
        Assert.Equal("HP 8/10", varMgr.SubstituteVariables("HP {$hp}/10"));

        // The block does what its commands would: returnValue = param0 * param1.
        var calc = new GameObject("Calc").AddComponent<Flowchart>();
        calc.AddBlock("Multiply").AddAction(() =>
        {
            varMgr.SetValueByString("returnValue", "param0", SetOperator.Assign, VarTypeEnum.Integer, null);
            varMgr.SetValueByString("returnValue", "param1", SetOperator.Multiply, VarTypeEnum.Integer, null);
        });
        calc.AddBlock("Nothing");
        // The call binds param0 to hp's value 8 and param1 to 3; the block assigns 8 to
        // returnValue and multiplies it by 3, and GetValueByString returns 24.
        Assert.Equal(24, varMgr.GetValueByString("Calc->Multiply(hp,3)").Parse<int>());
        // Placeholders can hold a call as well as a variable name, and the call's return value is
        // what fills them.
        Assert.Equal("hp 24", varMgr.SubstituteVariables("hp {$Calc->Multiply(hp,3)}"));
        // A block that sets no return value gives no earlier call's result.
        Assert.Equal("Calc->Nothing()", varMgr.GetValueByString("Calc->Nothing()").Object);
        // GetRange(booted, Count - booted) takes only the messages logged since the boot.
        Assert.DoesNotContain(Debug.Messages.GetRange(booted, Debug.Messages.Count - booted), m => m.type == LogType.Error || m.type == LogType.Exception);
    }

    // J4: an event runs the blocks waiting on it, then onDone; Execute runs a block by name.
    [Fact]
    public void EventsAndExecuteThroughTheBootedScriptMgr()
    {
        var container = Boot();
        var booted = Debug.Messages.Count;
        var scriptMgr = container.Resolve<ScriptMgr>();
        var order = new List<string>();
        var stage = new GameObject("Stage").AddComponent<Flowchart>();
        var cleared = stage.AddBlock("OnCleared");
        cleared.AddAction(() => order.Add("block"));
        // Registers the block under the event name "Cleared"; TriggerEvent looks blocks up by that
        // name.
        scriptMgr.RegisterEventBlock("Cleared", cleared);

        // The block runs before onDone, and both finish before TriggerEvent returns: the expected
        // order starts "block", "onDone".
        scriptMgr.TriggerEvent("Cleared", () => order.Add("onDone"));
        // An event with no registered blocks calls onDone straight away, adding "alone".
        scriptMgr.TriggerEvent("Nobody", () => order.Add("alone"));
        // Execute runs the same block again, giving the fourth entry, "block".
        scriptMgr.Execute("Stage", "OnCleared");
        Assert.Equal(new[] { "block", "onDone", "alone", "block" }, order);

        // A flowchart name with no match only logs a warning, which the final assertion allows.
        scriptMgr.Execute("Missing", "Enter");
        Assert.True(Logged(LogType.Warning, "[ScriptMgr Execute] flowchart Missing is not in the scene"));
        Assert.DoesNotContain(Debug.Messages.GetRange(booted, Debug.Messages.Count - booted), m => m.type == LogType.Error || m.type == LogType.Exception);
    }

    [Fact]
    public void AnEventWaitsForItsBlocksAndSkipsDestroyedOnes()
    {
        // A bare ScriptMgr, not booted, is enough for event registration and triggering.
        var scriptMgr = new ScriptMgr();
        var flowchart = new GameObject("F").AddComponent<Flowchart>();
        var done = 0;
        var gone = flowchart.AddBlock("Gone");
        scriptMgr.RegisterEventBlock("E", gone);
        var failing = flowchart.AddBlock("Failing");
        failing.AddAction(() => throw new InvalidOperationException("command failed"));
        scriptMgr.RegisterEventBlock("E", failing);
        // Destroy takes effect on the next player-loop step, so after Step the "Gone" block is
        // destroyed but still registered under "E".
        UnityEngine.Object.Destroy(gone);
        PlayerLoop.Step();

        // A block that fails never ends, so onDone waits.
        scriptMgr.TriggerEvent("E", () => done++);
        Assert.Equal(0, done);

        // After unregistering the failing block, only the destroyed block is left; it is skipped,
        // so onDone runs once and done becomes 1.
        scriptMgr.UnregisterEventBlock("E", failing);
        scriptMgr.TriggerEvent("E", () => done++);
        Assert.Equal(1, done);
    }

#pragma warning disable CS0612 // MsgMgr is marked obsolete
    /// <summary>
    /// MsgMgr&lt;ScriptTests&gt; keeps static state for each type argument, so this test's handlers
    /// live apart from any other MsgMgr&lt;T&gt;.
    /// </summary>
    [Fact]
    public void AMessageHandlerCanRemoveEarlierOnesDuringTheCall()
    {
        var ran = new List<string>();
        Action<object> first = _ => ran.Add("first");
        Action<object> second = _ => ran.Add("second");
        Action<object> last = _ =>
        {
            ran.Add("last");
            MsgMgr<ScriptTests>.Remove("Cleared", first);
            MsgMgr<ScriptTests>.Remove("Cleared", second);
        };
        MsgMgr<ScriptTests>.Register("Cleared", first);
        MsgMgr<ScriptTests>.Register("Cleared", second);
        MsgMgr<ScriptTests>.Register("Cleared", last);

        // Handlers run newest first. The removals made by "last" don't affect the dispatch already
        // under way, so the first call runs last, second and first, and the second call runs only
        // last.
        MsgMgr<ScriptTests>.Call("Cleared");
        MsgMgr<ScriptTests>.Call("Cleared");
        // ClearAll empties the static registry so no handler outlives the test.
        MsgMgr<ScriptTests>.ClearAll();
        Assert.Equal(new[] { "last", "second", "first", "last" }, ran);
    }
#pragma warning restore CS0612

    [Fact]
    public void ValuesParseByPrecedenceAndStructures()
    {
        var varDictMgr = new VarDictMgr();
        var varMgr = NewVarMgr(varDictMgr);
        varDictMgr.Register(new ValueVariable<string>("name", "Ke"));
        varDictMgr.Register(new ValueVariable<string>("alias", "$name"));
        varDictMgr.Register(new ValueVariable<List<object>>("items", new List<object> { 1, "two" }));
        varDictMgr.Register(new ValueVariable<StringObjectDictionary>("stats", new StringObjectDictionary()));

        // Literal forms are tried first: "True" gives a bool, "12" an int and "1.5" a float. A
        // variable name gives its value, with "alias" holding "$name" and so resolving to "Ke".
        // Other text comes back unchanged.
        Assert.Equal(true, varMgr.GetValueByString("True").Object);
        Assert.Equal(12, varMgr.GetValueByString("12").Object);
        Assert.Equal(1.5f, varMgr.GetValueByString("1.5").Object);
        Assert.Equal("Ke", varMgr.GetValueByString("alias").Object);
        Assert.Equal("not a name", varMgr.GetValueByString("not a name").Object);

        // In a table literal each entry is split at its first '=' only, so c gets "x=y". The
        // quoted "name" still resolves to the variable's value "Ke", and 1 becomes an int.
        var table = (StringObjectDictionary)varMgr.GetValueByString("@{a=1, b = \"name\", c=x=y}").Object;
        Assert.Equal(1, table.Get("a"));
        Assert.Equal("Ke", table.Get("b"));
        Assert.Equal("x=y", table.Get("c"));
        Assert.Empty((StringObjectDictionary)varMgr.ParseString("@{}"));
        Assert.Empty((List<object>)varMgr.GetValueByString("@[]").Object);
        // List elements follow the same precedence as single values: 2 is an int, name resolves to
        // "Ke" and 0.5 is a float.
        Assert.Equal(new List<object> { 2, "Ke", 0.5f }, varMgr.GetValueByString("@[2, name, 0.5]").Object);

        // The -> operator reads a member or calls a method on the value (Count, Contains,
        // EndsWith, ContainsKey), and [i] indexes a list.
        Assert.Equal(2, varMgr.GetValueByString("items->Count").Object);
        Assert.Equal("two", varMgr.GetValueByString("items[1]").Object);
        Assert.Equal(true, varMgr.GetValueByString("items->Contains(two)").Object);
        Assert.Equal(true, varMgr.GetValueByString("name->EndsWith(e)").Object);
        Assert.Equal(false, varMgr.GetValueByString("stats->ContainsKey(hp)").Object);

        // A table key is written whether or not it is there; an out-of-range index is no target.
        varMgr.SetValueByString("stats->hp", "7", SetOperator.Assign, VarTypeEnum.Integer, null);
        Assert.Equal(true, varMgr.GetValueByString("stats->ContainsKey(hp)").Object);
        Assert.Equal(7, varMgr.GetValueByString("stats->hp").Object);
        // The right-hand "name" resolves to the variable's value, so items[1] holds "Ke" rather
        // than the word "name".
        varMgr.SetValueByString("items[1]", "name", SetOperator.Assign, VarTypeEnum.String, null);
        Assert.Equal("Ke", varMgr.GetValueByString("items[1]").Object);
        // items has two entries, so index 5 is out of range, and the set is refused with an error
        // log.
        varMgr.SetValueByString("items[5]", "1", SetOperator.Assign, VarTypeEnum.Integer, null);
        Assert.True(Logged(LogType.Error, "[VariableManager SetValueByString] Invalid Left String: items[5]"));
    }

    [Fact]
    public void OperatorsByTypeAndTheirErrorPaths()
    {
        var varDictMgr = new VarDictMgr();
        var varMgr = NewVarMgr(varDictMgr);
        varDictMgr.Register(new ValueVariable<float>("speed", 2f));
        varDictMgr.Register(new ValueVariable<string>("text", "a"));
        varDictMgr.Register(new ValueVariable<bool>("flag", false));
        varDictMgr.Register(new ValueVariable<List<object>>("list", new List<object> { "x", "y", "x" }));
        varDictMgr.Register(new ValueVariable<StringObjectDictionary>("table", new StringObjectDictionary()));
        varDictMgr.Register(new ValueVariable<string>("who", "text"));
        varDictMgr.Register(new ValueVariable<StringObjectDictionary>("bag", null));

        // Divide takes 2 by 0.5 and stores 4.
        varMgr.SetValueByString("speed", "0.5", SetOperator.Divide, VarTypeEnum.Float, null);
        Assert.Equal(4f, varMgr.Get<float>("speed").Value);
        // Negate uses no value string; it flips false to true.
        varMgr.SetValueByString("flag", null, SetOperator.Negate, VarTypeEnum.Boolean, null);
        Assert.True(varMgr.Get<bool>("flag").Value);

        // String values have their placeholders filled; the key may be a placeholder too.
        varMgr.SetValueByString("{$who}", "b{$speed}", SetOperator.Add, VarTypeEnum.String, null);
        Assert.Equal("ab4", varMgr.Get<string>("text").Value);
        // 3725 seconds is 1 hour, 2 minutes and 5 seconds, written as "01:02:05".
        varMgr.SetValueByString("text", "3725", SetOperator.ConvertDurationToText, VarTypeEnum.String, null);
        Assert.Equal("01:02:05", varMgr.Get<string>("text").Value);

        // Trace: Remove drops every "x", leaving [y]. Concat with @[1, 2] gives [y, 1, 2]. Concat
        // with the non-list "3" leaves it unchanged. RemoveAt 0 leaves [1, 2].
        varMgr.SetValueByString("list", "x", SetOperator.Remove, VarTypeEnum.List, null);
        varMgr.SetValueByString("list", "@[1, 2]", SetOperator.Concat, VarTypeEnum.List, null);
        varMgr.SetValueByString("list", "3", SetOperator.Concat, VarTypeEnum.List, null);
        varMgr.SetValueByString("list", "0", SetOperator.RemoveAt, VarTypeEnum.List, null);
        Assert.Equal(new List<object> { 1, 2 }, varMgr.Get<List<object>>("list").Value);

        // Merge resolves each entry value, so hp=speed stores the float 4.
        varMgr.SetValueByString("table", "@{hp=speed, tag=\"x\"}", SetOperator.Merge, VarTypeEnum.Table, null);
        Assert.Equal(4f, varMgr.Get<StringObjectDictionary>("table").Value.Get("hp"));
        // A table that is still null or undefined is merged into or cleared as an empty one.
        varMgr.SetValueByString("bag", "@{a=1}", SetOperator.Merge, VarTypeEnum.Table, null);
        Assert.Equal(1, varMgr.Get<StringObjectDictionary>("bag").Value.Get("a"));
        // table->inner doesn't exist yet, and Clear creates it as an empty table.
        varMgr.SetValueByString("table->inner", null, SetOperator.Clear, VarTypeEnum.Table, null);
        Assert.Empty((StringObjectDictionary)varMgr.Get<StringObjectDictionary>("table").Value.Get("inner"));
        // Assign to a Table variable takes only a StringObjectDictionary, so "5" is refused with
        // an error.
        varMgr.SetValueByString("table", "5", SetOperator.Assign, VarTypeEnum.Table, null);
        Assert.True(Logged(LogType.Error, "[VariableOperatorUtils DoOperation Table Assign] value is not StringObjectDictionary"));

        // A type mismatch warns and still operates; a value the variable can't hold is refused.
        varMgr.SetValueByString("flag", "1", SetOperator.Assign, VarTypeEnum.Integer, null);
        Assert.True(Logged(LogType.Warning, "format Not Match variableName: customVarFor_flag"));
        Assert.True(Logged(LogType.Error, "[AnalyseStringResult Value Set] type not right. key: flag"));
        Assert.True(varMgr.Get<bool>("flag").Value);
        // A name that no variable has is an invalid left side and is logged as an error.
        varMgr.SetValueByString("nothing", "1", SetOperator.Assign, VarTypeEnum.Integer, null);
        Assert.True(Logged(LogType.Error, "[VariableManager SetValueByString] Invalid Left String: nothing"));
    }

    [Fact]
    public void PrivateFlowchartVariablesAndCallsComeFirst()
    {
        var varDictMgr = new VarDictMgr();
        var varMgr = NewVarMgr(varDictMgr);
        varDictMgr.Register(new ValueVariable<int>("n", 1));
        var own = new GameObject("Own").AddComponent<Flowchart>();
        own.SetVar("n", new ValueVariable<int>("n", 10));
        own.SetVar("label", new ValueVariable<string>("label", "mine"));
        own.AddBlock("Twice").AddAction(() =>
            varMgr.SetValueByString("returnValue", "param0", SetOperator.Assign, VarTypeEnum.String, null));
        own.AddBlock("Silent");

        // With the flowchart passed in, its own n (10) shadows the global n (1); without it the
        // global one is read.
        Assert.Equal(10, varMgr.Get<int>("n", own).Value);
        Assert.Equal(1, varMgr.Get<int>("n").Value);
        // Asking for the flowchart's int variable as a string gives null rather than a conversion.
        Assert.Null(varMgr.Get<string>("n", own));
        // Flowchart variables are invisible to lookups that don't name the flowchart.
        Assert.False(varMgr.Has("label"));
        Assert.Equal("mine 10", varMgr.SubstituteVariables("{$label} {$n}", own));
        // Without the flowchart the placeholder can't be resolved and is left as the bare name
        // "label".
        Assert.Equal("label", varMgr.SubstituteVariables("{$label}"));
        // Own->n reaches the flowchart's variable through the flowchart's GameObject name.
        Assert.Equal(10, varMgr.GetValueByString("Own->n").Object);
        // A block that sets no return value gives the call's text, before and after one that does.
        Assert.Equal("Silent()", varMgr.GetValueByString("Silent()", own).Object);
        // Twice assigns param0 with the String type, so the result is the text "10", not the int.
        Assert.Equal("10", varMgr.GetValueByString("Twice(n)", own).Object);
        Assert.Equal("Silent()", varMgr.GetValueByString("Silent()", own).Object);
        // With the flowchart given, Add changes its own n from 10 to 15.
        varMgr.SetValueByString("n", "5", SetOperator.Add, VarTypeEnum.Integer, own);
        Assert.Equal(15, varMgr.Get<int>("n", own).Value);
    }

    [Fact]
    public void ParsableObjectConversions()
    {
        // Strings are trimmed before parsing. A double with no fraction converts to int, but 3.5f
        // and a bool don't; failures return (false, default).
        Assert.Equal((true, 3), ParsableObject.TryParse<int>(" 3 "));
        Assert.Equal((true, 3), ParsableObject.TryParse<int>(3.0));
        Assert.Equal((false, 0), ParsableObject.TryParse<int>(3.5f));
        Assert.Equal((false, 0), ParsableObject.TryParse<int>(true));
        Assert.Equal((true, 0.25f), ParsableObject.TryParse<float>("0.25"));
        Assert.Equal((true, true), ParsableObject.TryParse<bool>("True"));
        // An int isn't accepted as a bool, though the string "True" is, and enum names match
        // case-insensitively ("merge").
        Assert.Equal((false, false), ParsableObject.TryParse<bool>(1));
        Assert.Equal((true, "1.5"), ParsableObject.TryParse<string>(1.5f));
        Assert.Equal((true, SetOperator.Merge), ParsableObject.TryParse<SetOperator>("merge"));
        // null fails for a value type but succeeds for string, giving a null string.
        Assert.Equal((false, 0), ParsableObject.TryParse<int>(null));
        Assert.Equal((true, (string)null), ParsableObject.TryParse<string>(null));
        // JSON text and Newtonsoft JArray/JValue tokens convert to the target type; the number 1
        // in the array becomes the string "1".
        Assert.Equal(new List<int> { 1, 2 }, ParsableObject.Parse<List<int>>("[1, 2]"));
        Assert.Equal(new List<string> { "a", "1" }, ParsableObject.Parse<List<string>>(JArray.Parse("[\"a\", 1]")));
        Assert.Equal(7L, ParsableObject.Parse<long>(new JValue(7)));

        // A failed Parse returns the type's default (0) and logs an error naming the text and the
        // target type.
        Assert.Equal(0, ParsableObject.Parse<int>("seven"));
        Assert.True(Logged(LogType.Error, "[ParsableObject Parse] cannot parse seven to System.Int32"));

        var dict = new StringObjectDictionary();
        dict["count"] = "4";
        dict["go"] = new ParsableObject();
        Assert.Equal(4, dict.Get<int>("count"));
        // With a default given, a missing key returns that default.
        Assert.Equal(9, dict.Get("missing", 9));
        // The float overload parses "4" as 4f, so halving gives 2.
        Assert.Equal(2f, ((IStringObjectDict)dict).Get("count", 1f) / 2f);
        // With no default, a missing key returns 0 and logs an error.
        Assert.Equal(0, dict.Get<int>("missing"));
        Assert.True(Logged(LogType.Error, "[StringObjectDictionary Get] no value for key: missing"));
        // A value of the wrong type gives the default -1 and also logs an error.
        Assert.Equal(-1, dict.Get("go", -1));
        Assert.True(Logged(LogType.Error, "[StringObjectDictionary Get] value of key go is not a System.Int32"));
    }
}
