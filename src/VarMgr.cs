/*
 * Resolves and assigns script variables that are named by text. GetValueByString turns a string
 * into a ParsableObject by trying bool, int and float literals, a direct variable lookup, "@{...}"
 * and "@[...]" literals, then a "->" chain analysed segment by segment in AnalyseInputString, and
 * finally the raw text. SetValueByString resolves the same kind of chain to a writable target and
 * applies an operator through NewDoOperation. Lookups consult a flowchart-private IVarGetter
 * before the shared VarDictMgr. Flowchart blocks act as functions by passing arguments in param0
 * to param9 and reading returnValue, which Init registers, so Init must run before any call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Newtonsoft.Json;
using Zenject;
using UniRx;
using DG.Tweening;

using UnityEngine;
using Fungus;

public class VarMgr : Manager, IGameDatabase
{
    private VarDictMgr varDictMgr;
    /// <summary>
    /// Each name is registered once as a ParsableObjectVariable in Init. returnValue receives a
    /// called block's result, and param0 to param9 carry its arguments, one slot per
    /// MAX_PARAM_COUNT.
    /// </summary>
    private List<string> reservedVarList = new List<string>()
    {
        "returnValue",
        "param0",
        "param1",
        "param2",
        "param3",
        "param4",
        "param5",
        "param6",
        "param7",
        "param8",
        "param9",
    };

    /// <summary>
    /// Separator for chained paths such as "ThisFlowchart-&gt;Sum(1,2)" or "stats-&gt;hp"; each
    /// segment is analysed against the result left by the segment before it.
    /// </summary>
    private static string[] callSpliter = new string[]
    {
        "->"
    };
    private static string variableNameRegex = "([\\u4e00-\\u9fa5]|[A-Za-z_])([\\u4e00-\\u9fa5]|[\\w_-])*";
    /// <summary>
    /// One argument character: a character from the same Unicode range, a full-width parenthesis or
    /// a word character.
    /// </summary>
    private static string paramRegex = "[\\u4e00-\\u9fa5（）]|\\w";
    /// <summary>
    /// Captures the name before "(" as Left and the text inside the parentheses as ParamList;
    /// arguments may also hold commas, dots and double quotes. For example "Max(a,1.5)" gives Left
    /// "Max" and ParamList "a,1.5". A space inside the parentheses is not an allowed character, so
    /// "Max(a, 1)" does not match.
    /// </summary>
    private static Regex functionRegex = new Regex(String.Format(@"(?<Left>(({0})))\((?<ParamList>(({1}|[,.\""])*))\)", variableNameRegex, paramRegex));
    /// <summary>
    /// Captures a name and its bracketed index, for example "items[2]" gives Left "items" and
    /// ParamIndex "2"; the index may also be a name such as "items[i]".
    /// </summary>
    private static Regex indexRegex = new Regex(String.Format(@"(?<Left>(({0})))\[(?<ParamIndex>(({1})*))\]", variableNameRegex, paramRegex));
    /// <summary>
    /// The lazy ".*?" stops at the first "}", so "{$a} and {$b}" yields two matches rather than one
    /// spanning both.
    /// </summary>
    Regex placeholderRegex = new Regex("{\\$.*?}");
    /// <summary>
    /// Created on first use in SubstituteVariables; its StringBuilder is reused by every later
    /// call.
    /// </summary>
    protected StringSubstituter stringSubstituer;
    
    /// <summary>
    /// SetParameters fills at most this many paramN slots, matching the ten param names in
    /// reservedVarList.
    /// </summary>
    public const int MAX_PARAM_COUNT = 10;

    /// <summary>
    /// Zenject calls this method injection before Init, which needs varDictMgr.
    /// </summary>
    [Inject]
    public void Inject(
        VarDictMgr _varDictMgr
        )
    {
        this.varDictMgr = _varDictMgr;
    }

    public override void Init()
    {
        this.reservedVarList.ForEach(id =>
        {
            this.varDictMgr.Register(new ParsableObjectVariable(id));
        });
    }

    /// <summary>
    /// A null or empty key is reported as absent. Otherwise the private flowchart is asked first
    /// and the shared dictionary second, so a name in either scope counts.
    /// </summary>
    public bool Has(string _key, IVarGetter _privateFlowchart = null)
    {
        if (string.IsNullOrEmpty(_key))
        {
            return false;
        }
        if (_privateFlowchart != null)
        {
            if (_privateFlowchart.HasVar(_key))
            {
                return true;
            }
        }
        return this.varDictMgr.Has(_key);
    }

    /// <summary>
    /// A private variable is returned only when it is an IVariable&lt;T&gt;. A private variable of
    /// another type under the same key is passed over, and the shared dictionary's variable is
    /// returned instead.
    /// </summary>
    public IVariable<T> Get<T>(string _key, IVarGetter _privateFlowchart = null)
    {
        if (_privateFlowchart != null && _privateFlowchart.HasVar(_key))
        {
            var _var = _privateFlowchart.GetVar(_key);
            if (_var is IVariable<T>)
            {
                return _var as IVariable<T>;
            }
        }
        return this.varDictMgr.Get<T>(_key);
    }

    /// <summary>
    /// Unlike Get&lt;T&gt;, the private variable is returned whatever its type, so private names
    /// always shadow shared ones here.
    /// </summary>
    public IVariable GetTypeUndefinedVariable(
        string _key,
        IVarGetter _privateFlowchart = null
        )
    {
        if (_privateFlowchart != null)
        {
            if (_privateFlowchart.HasVar(_key))
            {
                return _privateFlowchart.GetVar(_key);
            }
        }
        return this.varDictMgr.GetTypeUndefinedVariable(_key);
    }

    /// <summary>
    /// Replaces each "{$name}" with the value that GetValueByString gives for name. For example,
    /// with hp = 10, "HP: {$hp}" becomes "HP: 10". Input without "{$" and any call made outside
    /// play mode return the input unchanged.
    /// </summary>
    public virtual string SubstituteVariables(string input, IVarGetter _privateFlowchart = null)
    {
        if (!input.Contains("{$"))
        {
            return input;
        }
        if (Application.isPlaying == false)
        {
            return input;
        }
        if (stringSubstituer == null)
        {
            stringSubstituer = new StringSubstituter(5);
        }
        // The builder is cleared and then seeded with the input. Matches are taken from the
        // original input but replaced in the builder, so StringBuilder.Replace swaps every copy of
        // a repeated placeholder at its first match.
        StringBuilder stringBuilder = this.stringSubstituer._StringBuilder;
        stringBuilder.Length = 0;
        stringBuilder.Append(input);
        bool substituted = false;
        var collection = this.placeholderRegex.Matches(input);
        for (int i = 0; i < collection.Count; i++)
        {
            Match match = collection[i];
            // Strips the two-character "{$" prefix and the closing "}", so a match "{$hp}" of
            // length 5 gives Substring(2, 2) = "hp".
            var matchStr = match.Value.Substring(2, match.Value.Length - (2 + 1));
            string valueText = this.GetValueByString(matchStr, _privateFlowchart).Parse<string>();
            // When a name resolves to nothing, GetValueByString falls back to the name text
            // itself; a placeholder is left in place only when its value text is empty.
            if (valueText != System.String.Empty)
            {
                stringBuilder.Replace(match.Value, valueText);
                substituted = true;
            }
        }

        // substituted records whether either pass changed anything; if neither did, the original
        // input instance is returned rather than a copy.
        substituted |= this.stringSubstituer.SubstituteStrings(stringBuilder);
        if (substituted)
        {
            return stringBuilder.ToString();
        }
        return input;
    }

    /// <summary>
    /// Parses a table literal into raw pairs. For example "@{a=1,b=x}" loses "@{" and its last "}",
    /// splits on ',' into "a=1" and "b=x", then splits each entry at its first '=' into
    /// [("a","1"),("b","x")]. It returns null when there is no "@{". Keys are trimmed but values
    /// are not. Each entry must contain '=', or indexing [1] throws, and a value cannot contain a
    /// comma because every comma splits entries.
    /// </summary>
    public static List<(string, string)> ParseStringToTable(string _value)
    {
        var tableStringTagMatch = "@{";
        if (!_value.Contains(tableStringTagMatch))
        {
            return null;
        }
        var result = new List<(string, string)>();
        // Only the exact text "@{}" counts as empty; padded forms go through the splitting below.
        if (_value == "@{}")
        {
            return result;
        }
        // Replace removes every "@{" in the string, not only the leading one.
        _value = _value.Replace("@{", "");
        var lastEndTagIndex = _value.LastIndexOf("}");
        _value = _value.Remove(lastEndTagIndex, 1);
        var entries = _value.Split(',');
        for (int i = 0; i < entries.Length; i++)
        {
            string[] keyAndValue = entries[i].Split(new char[]
            {
                '='
            }, 2);
            string key = keyAndValue[0].Trim();
            string entryValue = keyAndValue[1];
            result.Add((key, entryValue));
        }

        return result;
    }

    /// <summary>
    /// Table literals become a StringObjectDictionary whose values are each resolved with
    /// GetValueByString after cleaning. List literals become a List&lt;object&gt;, and anything
    /// else is resolved as one cleaned scalar. For example, with hp = 5, "@[1, \"a\", hp]" gives
    /// [1, "a", 5].
    /// </summary>
    public object ParseString(string value, IVarGetter privateFlowchart = null)
    {
        // Trims the text and removes every double quote, so "\"abc\"" becomes abc before
        // resolution; quotes inside the text are removed too.
        Func<string, string> CleanString = (string by) =>
        {
            return by.Trim().Replace("\"", "");
        };
        // The table check comes first, so text containing both "@{" and "@[" is parsed as a table.
        if (value.Contains("@{"))
        {
            var tableList = ParseStringToTable(value);
            var table = new StringObjectDictionary();
            if (tableList == null || tableList.Count == 0)
            {
                return table;
            }
            for (int i = 0; i < tableList.Count; i++)
            {
                (string mainKey, string mainValue) = tableList[i];
                table[mainKey] = this.GetValueByString(this.CleanString(mainValue), privateFlowchart).Object;
            }
            return table;
        }
        else if (value.Contains("@["))
        {
            var list = new List<object>();
            // Every "]" is removed, not only the closing one, so brackets cannot appear inside
            // elements.
            value = value.Replace("@[", "");
            value = value.Replace("]", "");
            // "@[]" and "@[ ]" both give an empty list.
            if (string.IsNullOrWhiteSpace(value))
            {
                return list;
            }
            string[] elements = value.Split(',');
            for (int i = 0; i < elements.Length; i++)
            {
                string element = elements[i];
                list.Add(this.GetValueByString(CleanString(element), privateFlowchart).Object);
            }
            return list;
        }
        else
        {
            return this.GetValueByString(this.CleanString(value), privateFlowchart).Object;
        }
    }
    
    /// <summary>
    /// Like ParseStringToTable, but it returns an empty list instead of null when there is no "@{",
    /// and it cleans values without resolving them. Each entry is split on every '=', and only the
    /// text between the first and second '=' is kept. For example "@{a=\"x\", b=2}" gives
    /// [("a","x"),("b","2")].
    /// </summary>
    public IList<(string, string)> ParseStringToRawKeyValuePairs(string value)
    {
        if (!value.Contains("@{"))
        {

            return new List<(string, string)>();
        }
        var result = new List<(string, string)>();
        if (value == "@{}")
        {
            return result;
        }

        value = value.Replace("@{", "");
        var lastEndTagIndex = value.LastIndexOf("}");
        value = value.Remove(lastEndTagIndex, 1);
        var entries = value.Split(',');
        for (int i = 0; i < entries.Length; i++)
        {
            string[] keyAndValue = entries[i].Split('=');
            string key = keyAndValue[0].Trim();
            string entryValue = keyAndValue[1];
            result.Add((key, CleanString(entryValue)));
        }

        return result;
    }
    
    /// <summary>
    /// Returns null without "@[", otherwise the cleaned but unresolved elements; for example
    /// "@[\"a\", b]" gives ["a","b"].
    /// </summary>
    public IList<string> ParseStringToRawList(string value)
    {
        if (!value.Contains("@["))
        {
            return null;
        }
        var result = new List<string>();
        value = value.Replace("@[", "");
        value = value.Replace("]", "");
        if (string.IsNullOrWhiteSpace(value))
        {
            return result;
        }
        string[] elements = value.Split(',');
        for (int i = 0; i < elements.Length; i++)
        {
            string element = elements[i];
            result.Add(CleanString(element));
        }
        return result;
    }

    private string CleanString(string v)
    {
        return v.Trim().Replace("\"", "");
    }

    /// <summary>
    /// The order of attempts decides the type. "true" becomes a bool, "10" an int because Int32 is
    /// tried before Single, and "1.5" a float. Numeric-looking text never reaches variable lookup.
    /// Text that matches nothing is returned as the input string itself.
    /// </summary>
    public ParsableObject GetValueByString(string _inputString, IVarGetter _privateFlowchart = null)
    {
        // bool
        if (Boolean.TryParse(_inputString, out var resultBool))
        {
            var parsableObj = new ParsableObject();
            parsableObj.Set(resultBool);
            return parsableObj;
        }

        // int
        if (Int32.TryParse(_inputString, out var resultInt))
        {
            var parsableObj = new ParsableObject();
            parsableObj.Set(resultInt);
            return parsableObj;
        }
        
        // float
        if (Single.TryParse(_inputString, out var resultFloat))
        {
            var parsableObj = new ParsableObject();
            parsableObj.Set(resultFloat);
            return parsableObj;
        }

        {
            // variable, string judge: "undefined"
            var variable = GetTypeUndefinedVariable(
                _key: _inputString,
                _privateFlowchart: _privateFlowchart
                );
            // An exact variable name wins before literals and chains. If its value is a string
            // starting with "$", every "$" is removed and the rest is resolved again, so a
            // variable holding "$hp" yields the value of hp.
            if (variable != null)
            {
                var val = variable.Object;
                if (val is string str)
                {
                    if (str.StartsWith("$"))
                    {
                        str = str.Replace("$", "");
                        val = this.GetValueByString(str, _privateFlowchart).Object;
                    }
                }

                var parsableObj = new ParsableObject();
                parsableObj.Set(val);
                return parsableObj;
            }
        }

        // 特殊结构 Table
        if (_inputString.Contains("@{") || _inputString.Contains("@["))
        {
            var parsableObj = new ParsableObject();
            parsableObj.Set(ParseString(_inputString, _privateFlowchart));
            return parsableObj;
            
        }

        // A fresh result starts as None, and AnalyseInputString mutates and returns this same
        // instance, so after the loop it describes the last segment. For
        // "ThisFlowchart->Sum(1,2)", the first segment marks a Flowchart, and the second runs
        // block Sum in it to give a FunctionResult.
        AnalyseStringResult analyseStringResult = new AnalyseStringResult();
        if (_inputString.Contains("->"))
        {
            // RemoveEmptyEntries drops the empty segments produced by "a->->b" or a trailing "->".
            var inputStrings = _inputString.Split(callSpliter, StringSplitOptions.RemoveEmptyEntries);
            for (var j = 0; j < inputStrings.Length; j++)
            {
                AnalyseInputString(
                    inputString: inputStrings[j],
                    _privateFlowchart: _privateFlowchart,
                    prevResult: analyseStringResult
                    );
            }
        }
        else
        {
            AnalyseInputString(
                    inputString: _inputString,
                    _privateFlowchart: _privateFlowchart,
                    prevResult: analyseStringResult
                    );
        }
        // A null Value, meaning type None or a call that returned null, falls through to returning
        // the raw input text.
        if (analyseStringResult.Value != null)
        {
            var parsableObj = new ParsableObject();
            parsableObj.Set(analyseStringResult.Value);
            return parsableObj;
        }
        {
            var parsableObj = new ParsableObject();
            parsableObj.Set(_inputString);
            return parsableObj;
        }
    }

    /// <summary>
    /// The key is substituted first, so "{$name}" inside it selects the target at run time. The
    /// path is then resolved, and only a variable, a list element or a table entry is accepted. For
    /// example "items[0]" gives a ListIndexRef, and "stats-&gt;hp" with a table stats gives a
    /// TableKeyRef for "hp" even when that key is missing, so the assignment creates it.
    /// </summary>
    public void SetValueByString(string keyStr, object valueObj, SetOperator setOperator, VarTypeEnum setType, IVarGetter _privateFlowchart)
    {
        keyStr = this.SubstituteVariables(keyStr, _privateFlowchart);
        AnalyseStringResult analyseStringResult = new AnalyseStringResult();
        if (keyStr.Contains("->"))
        {
            var inputStrings = keyStr.Split(callSpliter, StringSplitOptions.RemoveEmptyEntries);
            for (var j = 0; j < inputStrings.Length; j++)
            {
                analyseStringResult = AnalyseInputString(
                    inputString: inputStrings[j],
                    _privateFlowchart: _privateFlowchart,
                    prevResult: analyseStringResult
                    );
            }
        }
        else
        {
            analyseStringResult = AnalyseInputString(
                    inputString: keyStr,
                    _privateFlowchart: _privateFlowchart,
                    prevResult: analyseStringResult
                    );
        }
        switch (analyseStringResult.type)
        {
            case InputStringType.ListIndexRef:
            case InputStringType.TableKeyRef:
            case InputStringType.Variable:
                break;
            default:
                Debug.LogError($"[VariableManager SetValueByString] Invalid Left String: {keyStr}");
                return;
        }

        // The wrapper routes reads and writes through AnalyseStringResult.Value, so NewDoOperation
        // can treat a list slot or table entry like a variable; the key serves only as a label.
        var tempVariable = new CustomVariable<object>(
            _key: $"customVarFor_{keyStr}",
            _getValueFunc: (string variableKey) =>
            {
                return analyseStringResult.Value;
            },
            _setValueFunc: (string key, object _value) =>
            {
                analyseStringResult.Value = _value;
            });
        NewDoOperation(tempVariable, valueObj, setOperator, setType, _privateFlowchart);
    }

    public static bool CheckIsTableString(string _input)
    {
        return _input.Contains("@{");
    }

    // 从左至右解析字符串数值
    private AnalyseStringResult AnalyseInputString(
        string inputString,
        IVarGetter _privateFlowchart,
        AnalyseStringResult prevResult
        )
    {
        // returnResult aliases prevResult, and each branch overwrites its type and param. Checks
        // run in this order: ThisFlowchart, a named flowchart, a function call, Count, an index, a
        // table key, a variable of the previous flowchart, and finally a private or shared
        // variable.
        AnalyseStringResult returnResult = prevResult;
        var nextValue = prevResult?.Value;
        
        // flowchart none Index
        if (inputString == "ThisFlowchart")
        {
            returnResult.type = InputStringType.Flowchart;
            returnResult.param.Clear();
            returnResult.param.Set("flowchart", _privateFlowchart);
            return returnResult;
        }

        // globalflowchart
        var globalFlowchart = Flowchart.GetFlowchart(inputString);
        if (globalFlowchart != null)
        {
            returnResult.type = InputStringType.Flowchart;
            returnResult.param.Clear();
            returnResult.param.Set("flowchart", globalFlowchart);
            return returnResult;
        }

        // function
        if (inputString.Contains("("))
        {
            var match = functionRegex.Match(inputString);
            if (match.Success)
            {
                var leftStr = match.Groups["Left"].Value;
                var paramListStr = match.Groups["ParamList"].Value;
                // Empty arguments are removed, walking backwards so that RemoveAt does not shift
                // unvisited indices; "F()" gets no arguments and "F(a,,b)" gets two.
                var allParmaList = new List<string>(paramListStr.Split(','));
                for (var i = allParmaList.Count - 1; i > -1; i--)
                {
                    if (string.IsNullOrEmpty(allParmaList[i]))
                    {
                        allParmaList.RemoveAt(i);
                    }
                }

                // 如果是结果
                if (prevResult != null && prevResult.type != InputStringType.None)
                {
                    // flowchart
                    if (prevResult.type == InputStringType.Flowchart)
                    {
                        var prevFlowchart = prevResult.param.Get<Flowchart>("flowchart");
                        var resultBlock = prevFlowchart.FindBlock(leftStr);
                        if (resultBlock != null)
                        {
                            // returnValue is cleared before the block runs synchronously, so a
                            // block that sets nothing reads back as null rather than a previous
                            // call's result. A null result falls through to the built-in checks
                            // below.
                            SetParameters(allParmaList, _privateFlowchart, resultBlock);
                            this.Get<ParsableObject>("returnValue").Value = null;
                            resultBlock.ExecuteImmediately();
                            var resultVariable = this.Get<ParsableObject>("returnValue");
                            var value = resultVariable.Value;
                            if (value != null)
                            {
                                returnResult.type = InputStringType.FunctionResult;
                                returnResult.param.Clear();
                                returnResult.param.Set("value", value.Parse<object>());
                                return returnResult;
                            }
                        }
                    }
                    
                    {
                        // String
                        if (leftStr == "EndsWith" && (allParmaList.Count == 1) && nextValue != null && nextValue is string _nextValueStr)
                        {
                            var result = _nextValueStr.ToString().EndsWith(GetValueByString(allParmaList[0], _privateFlowchart).Parse<string>());
                            
                            returnResult.type = InputStringType.FunctionResult;
                            returnResult.param.Clear();
                            returnResult.param.Set("value", result);
                            return returnResult;
                        }
                        
                        // List
                        if (leftStr == "Contains" && (allParmaList.Count == 1))
                        {
                            // List
                            object checkResult = null;
                            bool hasResult = false;
                            if (nextValue is List<string> stringList) // none Index
                            {
                                checkResult = stringList.Contains(GetValueByString(allParmaList[0], _privateFlowchart).Parse<string>());
                                hasResult = true;
                            }
                            else if (nextValue is List<float> floatList) // none Index
                            {
                                checkResult = floatList.Contains(GetValueByString(allParmaList[0], _privateFlowchart).Parse<float>());
                                hasResult = true;
                            }
                            else if (nextValue is List<object> objectList) // none Index
                            {
                                checkResult = objectList.Contains(ParseString(allParmaList[0], _privateFlowchart)) || objectList.Contains(GetValueByString(allParmaList[0], _privateFlowchart).Object);
                                hasResult = true;
                            }
                            else if (nextValue is string str)
                            {
                                checkResult = str.Contains(GetValueByString(allParmaList[0], _privateFlowchart).Parse<string>());
                                hasResult = true;
                            }
                            
                            if (hasResult)
                            {
                                returnResult.type = InputStringType.FunctionResult;
                                returnResult.param.Clear();
                                returnResult.param.Set("value", checkResult);
                                return returnResult;
                            }
                        }
                        
                        if (leftStr == "ContainsKey" && (allParmaList.Count == 1))
                        {
                            object checkResult = null;
                            // Only a StringObjectDictionary previous value is tested; the argument
                            // is resolved and then used as the key.
                            if (nextValue != null && nextValue is StringObjectDictionary table) // none Index
                            {
                                checkResult = table.ContainsKey(GetValueByString(allParmaList[0], _privateFlowchart).Parse<string>());
                            
                                returnResult.type = InputStringType.FunctionResult;
                                returnResult.param.Clear();
                                returnResult.param.Set("value", checkResult);
                                return returnResult;
                            }
                        }
                    }
                    
                }
                else
                {
                    // A first-segment call looks up a block in the private flowchart; with no
                    // private flowchart, the ?. yields null and analysis moves on. Unlike the
                    // chained flowchart branch, a null result is still stored as a FunctionResult.
                    Block varBlock = (Block)_privateFlowchart?.FindVarBlock(leftStr);
                    if (varBlock != null)
                    {
                        SetParameters(allParmaList, _privateFlowchart, varBlock);
                        this.Get<ParsableObject>("returnValue").Value = null;
                        varBlock.ExecuteImmediately();
                        var resultVariable = this.Get<ParsableObject>("returnValue");
                        var value = resultVariable.Value?.Parse<object>();
                        
                        returnResult.type = InputStringType.FunctionResult;
                        returnResult.param.Clear();
                        returnResult.param.Set("value", value);
                        return returnResult;
                    }
                }
            }
        }
        
        {// follow
            // "Count" after any IList gives its element count; for example "items->Count" with
            // three elements gives 3.
            if (nextValue != null  && nextValue is IList _nextValueList && inputString == "Count")
            {
                var result = _nextValueList.Count;
                
                returnResult.type = InputStringType.FunctionResult;
                returnResult.param.Clear();
                returnResult.param.Set("value", result);
                return returnResult;
            }
        }

        // index
        if (inputString.Contains("["))
        {
            // Only the named variable is indexed, not the previous segment's value. The index may
            // be a literal or a name, resolved through GetValueByString. A missing variable, an
            // index that is not an int, a value that is not a list or an out-of-range index falls
            // through. For example "items[i]" with i = 1 and three items gives ListIndexRef(items,
            // 1).
            var match = indexRegex.Match(inputString);
            if (match.Success)
            {
                var leftStr = match.Groups["Left"].Value;
                var indexParamStr = match.Groups["ParamIndex"].Value;
                var foundVariable = this.GetTypeUndefinedVariable(
                    _key: leftStr,
                    _privateFlowchart: _privateFlowchart
                    );
                
                if (foundVariable != null)
                {
                    var indexParam = this.GetValueByString(indexParamStr, _privateFlowchart).TryParse<int>();
                    if (indexParam.Item1)
                    {
                        var index = indexParam.Item2;
                        // indexable
                        if (foundVariable.Object is IList list)
                        {
                            if (index > -1 && index < list.Count)
                            {
                                returnResult.type = InputStringType.ListIndexRef;
                                returnResult.param.Clear();
                                returnResult.param.Set("list", list);
                                returnResult.param.Set("index", index);
                                return returnResult;
                            }
                        }
                    }
                }
            }
        }
            


        // After a table, any segment text becomes a key into it, so "stats->hp" targets key "hp"
        // of stats. This check comes before the variable lookups, so a segment after a table is
        // never read as a variable name.
        if (nextValue != null && nextValue is StringObjectDictionary tableRes)
        {
            var table = returnResult.Value as StringObjectDictionary;
            returnResult.type = InputStringType.TableKeyRef;
            returnResult.param.Clear();
            returnResult.param.Set("table", table);
            returnResult.param.Set("key", inputString);
            return returnResult;
        }

        {
            // pattern for other principle var
            if (prevResult.type == InputStringType.Flowchart)
            {
                var prevFlowchart = prevResult.param.Get<Flowchart>("flowchart");
                
                var flowchartVariable = GetTypeUndefinedVariable(
                    _key: inputString,
                    _privateFlowchart: prevFlowchart
                    );
                if (flowchartVariable != null)
                {
                    returnResult.type = InputStringType.Variable;
                    returnResult.param.Clear();
                    returnResult.param.Set("variable", flowchartVariable);
                    return returnResult;
                }
            }
        }

        var variable = GetTypeUndefinedVariable(
            _key: inputString,
            _privateFlowchart: _privateFlowchart
            );
        if (variable != null)
        {
            returnResult.type = InputStringType.Variable;
            returnResult.param.Clear();
            returnResult.param.Set("variable", variable);
            return returnResult;
        }

        // An unmatched segment leaves the result as the previous segment left it, or as None for
        // the first segment.
        return returnResult;
    }
    
    /// <summary>
    /// Each argument is resolved in the caller's flowchart and written to paramN, looked up through
    /// that flowchart first; "Sum(a,2)" sets param0 to a's value and param1 to 2. Slots at or above
    /// the argument count keep whatever an earlier call left there.
    /// </summary>
    public void SetParameters(List<string> inputParamList, IVarGetter selfFlowchart, IVarBlock targetBlock)
    {
        var maxParamCount = MAX_PARAM_COUNT;
        if (inputParamList.Count > maxParamCount)
        {
            Debug.LogWarning($"[ScriptFunction SetParameters] ParamCount is Bigger than MaxParamCount: {maxParamCount}, flowchart: {selfFlowchart.name} block: {targetBlock.BlockName}");
        }

        // Arguments beyond MAX_PARAM_COUNT are ignored after the warning above.
        var paramCount = Mathf.Min(inputParamList.Count, maxParamCount);
        for (int index = 0; index < paramCount; index++)
        {
            {
                ParsableObject parsableObject = GetValueByString(
                    inputParamList[index],
                    selfFlowchart
                    );
                var paramVariable = this.Get<ParsableObject>(
                    _key: $"param{index}",
                    _privateFlowchart: selfFlowchart
                    ) as ParsableObjectVariable;
                paramVariable.Value = parsableObject;
            }
        }
    }

    
    /// <summary>
    /// A string value is resolved first, so "hp" means hp's value and "5" the int 5. A mismatch
    /// between the target's current value and setType only logs a warning; the operation still
    /// proceeds, chosen by setType and then by setOperator.
    /// </summary>
    private void NewDoOperation(IVariable variable, object value, SetOperator setOperator, VarTypeEnum setType, IVarGetter flowchart)
    {
        {// Local Var
            if (value is string strValue)
            {
                value = this.GetValueByString(strValue, flowchart).Object;
            }
        }
        {
            // if the variable has not been initialized, give it a value anyway
            var isValidType = true;
            // The type check is skipped when the current value is null or the text "undefined", so
            // an uninitialized target, such as a missing table key, accepts any type.
            if (variable.Object != null && (variable.Object as string != "undefined"))
            {
                switch (setType)
                {
                    case VarTypeEnum.Boolean:
                        if (!(variable.Object is bool))
                            isValidType = false;
                        break;
                    case VarTypeEnum.Integer:
                        if (!(variable.Object is int))
                            isValidType = false;
                        break;
                    case VarTypeEnum.Float:
                        if (!(variable.Object is float))
                            isValidType = false;
                        break;
                    case VarTypeEnum.FloatList:
                        if (!(variable.Object is List<float>))
                            isValidType = false;
                        break;
                    case VarTypeEnum.StringList:
                        if (!(variable.Object is List<string>))
                            isValidType = false;
                        break;
                    case VarTypeEnum.List:
                        if (!(variable.Object is List<object>))
                            isValidType = false;
                        break;
                    case VarTypeEnum.String:
                        if (!(variable.Object is string))
                            isValidType = false;
                        break;
                    case VarTypeEnum.Table:
                        if (!(variable.Object is StringObjectDictionary))
                            isValidType = false;
                        break;
                }
            }
            if (isValidType == false)
            {
                Debug.LogWarning(
                    $"[Variable OperatorUtils DoOperation] format Not Match variableName: {variable.Key} variableValue: {variable.Object}, SetType: {setType}");
            }
        }
        
        
        switch (setType)
        {
            case VarTypeEnum.Boolean:
            {
                switch (setOperator)
                {
                    case SetOperator.Assign:
                        variable.Object = value;
                        break;
                    case SetOperator.Negate:
                        // Negate flips only a current bool value; any other current value is left
                        // unchanged.
                        if (variable.Object is bool boolValue)
                        {
                            variable.Object = !boolValue;
                        }
                        break;
                    default:
                        variable.Object = value;
                        break;
                }

                break;
            }
            case VarTypeEnum.Integer:
            {
                // Both sides are converted with ParsableObject.Parse<int> for arithmetic, but
                // Assign stores the value unconverted. For example, hp = 10 with Subtract "3"
                // gives 7, and 7 Divide 2 gives 3 because integer division truncates. Dividing by
                // zero throws DivideByZeroException.
                int iObj = ParsableObject.Parse<int>(variable.Object);
                var iValue = ParsableObject.Parse<int>(value);
                switch (setOperator)
                {
                    case SetOperator.Assign:
                        variable.Object = value;
                        break;
                    case SetOperator.Add:
                        variable.Object = iObj + iValue;
                        break;
                    case SetOperator.Subtract:
                        variable.Object = iObj - iValue;
                        break;
                    case SetOperator.Multiply:
                        variable.Object = iObj * iValue;
                        break;
                    case SetOperator.Divide:
                        variable.Object = iObj / iValue;
                        break;
                    case SetOperator.Negate:
                        variable.Object = -iObj;
                        break;
                    default:
                        variable.Object = value;
                        break;
                }

                break;
            }
            case VarTypeEnum.Float:
            {
                // Float division by zero yields infinity or NaN rather than throwing; Negate
                // ignores the value.
                float fObj = ParsableObject.Parse<float>(variable.Object);
                var fValue = ParsableObject.Parse<float>(value);
                switch (setOperator)
                {
                    case SetOperator.Assign:
                        variable.Object = value;
                        break;
                    case SetOperator.Add:
                        variable.Object = fObj + fValue;
                        break;
                    case SetOperator.Subtract:
                        variable.Object = fObj - fValue;
                        break;
                    case SetOperator.Multiply:
                        variable.Object = fObj * fValue;
                        break;
                    case SetOperator.Divide:
                        variable.Object = fObj / fValue;
                        break;
                    case SetOperator.Negate:
                        variable.Object = -fObj;
                        break;
                    default:
                        variable.Object = value;
                        break;
                }

                break;
            }
            case VarTypeEnum.FloatList:
            case VarTypeEnum.StringList:
            case VarTypeEnum.List:
            {
                // Nothing happens unless the current value is an IList. The non-generic Add on a
                // List<float> or List<string> throws ArgumentException for a value of another
                // type. Concat appends each element of an IList value and ignores values that are
                // not lists.
                if (variable.Object is IList tempList)
                {
                    switch (setOperator)
                    {
                        case SetOperator.Add:
                            tempList.Add(value);
                            break;
                        case SetOperator.Clear:
                        {
                            tempList.Clear();
                            break;
                        }
                        case SetOperator.Concat:
                        {
                            var addList = (value is null || !(value is IList)) ? null : (IList) value;
                            if (addList != null)
                            {
                                foreach (var obj in addList)
                                {
                                    tempList.Add(obj);
                                }
                            }
                        }
                            break;
                        case SetOperator.RemoveAt:
                        {
                            // RemoveAt needs an int within [0, Count); any other value leaves the
                            // list unchanged.
                            if (!(value is int removeIndex))
                                break;
                            if (removeIndex < 0 || removeIndex >= tempList.Count)
                                break;
                            tempList.RemoveAt(removeIndex);
                        }
                            break;
                        case SetOperator.Remove:
                        {
                            if (!(value is string removeValue))
                                break;
                            // Remove deletes every element whose ToString equals the string value,
                            // walking backwards so removals do not skip elements.
                            for (int i = tempList.Count - 1; i > -1; i--)
                            {
                                if (tempList[i].ToString() == removeValue)
                                {
                                    tempList.RemoveAt(i);
                                }
                            }
                        }
                            break;
                        default:
                            break;
                    }
                }
                break;
            }
            case VarTypeEnum.String:
            {
                // A null current value reads as "", and the new value has its "{$...}"
                // placeholders substituted; for example "ab" with Add "c" gives "abc".
                var originalStr = variable.Object == null ? "" : variable.Object.ToString();
                var valueStr =  this.SubstituteVariables(value == null ? "" : ParsableObject.Parse<string>(value), flowchart);
                switch (setOperator)
                {
                    case SetOperator.Assign:
                        variable.Object = valueStr;
                        break;
                    case SetOperator.Add:
                        variable.Object = originalStr + valueStr;
                        break;
                    case SetOperator.ConvertDurationToText:
                        // The value is parsed as a float duration and formatted by
                        // DurationText.FromDurationToText, ignoring the current text.
                        var duration = ParsableObject.Parse<float>(value);
                        variable.Object = DurationText.FromDurationToText(duration);
                        break;
                    default:
                        variable.Object = valueStr;
                        break;
                }

                break;
            }
            case VarTypeEnum.Table:
            {
                var tempTable = variable.Object as StringObjectDictionary;
                switch (setOperator)
                {
                    case SetOperator.Assign:
                        // Only a StringObjectDictionary is assigned; anything else logs an error
                        // and leaves the target unchanged.
                        if (value is StringObjectDictionary tableValue)
                        {
                            variable.Object = value;
                        }
                        else
                        {
                            Debug.LogError($"[VariableOperatorUtils DoOperation Table Assign] value is not StringObjectDictionary");
                        }
                        break;
                    case SetOperator.Merge:
                        var mergeTable = value as StringObjectDictionary;
                        // A table that is still null or undefined is merged into a new one.
                        if (tempTable == null)
                            variable.Object = tempTable = new StringObjectDictionary();
                        foreach (var item in mergeTable)
                        {
                            // Merged string entries are resolved with GetValueByString while other
                            // entries are copied as objects; either way they overwrite existing
                            // keys.
                            if (item.Value.Object is string strValue)
                            {
                                tempTable[item.Key] = this.GetValueByString(strValue, flowchart).Object;
                            }
                            else
                            {
                                tempTable[item.Key] = item.Value.Object;
                            }
                        }

                        break;
                    case SetOperator.Clear:
                        // A table that is still null or undefined becomes an empty one.
                        if (tempTable == null)
                            variable.Object = new StringObjectDictionary();
                        else
                            tempTable.Clear();
                        break;
                    default:
                        break;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Describes where a path segment points, with param keys that depend on type: "flowchart" for
    /// Flowchart, "value" for FunctionResult, "variable" for Variable, "list" and "index" for
    /// ListIndexRef, and "table" and "key" for TableKeyRef. Value reads and writes through
    /// whichever of these is set.
    /// </summary>
    private class AnalyseStringResult
    {
        public InputStringType type;
        public StringObjectDictionary param = new StringObjectDictionary();

        public object Value
        {
            get
            {
                switch (this.type)
                {
                    case InputStringType.TableKeyRef:
                    {
                        var table = this.param.Get<StringObjectDictionary>("table");
                        var key = this.param.Get<string>("key");
                        object tableValue = table.Get(key);
                        // A missing key or null entry reads as "undefined", the marker that
                        // NewDoOperation treats as uninitialized.
                        return tableValue ?? "undefined";
                    }
                    case InputStringType.FunctionResult:
                        return this.param.Get("value");
                    case InputStringType.Variable:
                        return this.param.Get<IVariable>("variable").Object;
                    case InputStringType.ListIndexRef:
                    {
                        var list = this.param.Get<IList>("list");
                        var index = this.param.Get<int>("index");
                        // The index was range-checked during analysis, so a list that shrinks
                        // afterwards makes this indexer throw.
                        return list[index];
                    }
                    case InputStringType.None:
                    default:
                        return null;
                }
            }
            set
            {
                switch (this.type)
                {
                    case InputStringType.Variable:
                    {
                        var variable = this.param.Get<IVariable>("variable");
                        // The value is converted to the variable's declared Type; when conversion
                        // fails, an error is logged and the variable keeps its old value.
                        var (success, parsedValue) = ParsableObject.TryParse(value, variable.Type);
                        if (success)
                        {
                            variable.Object = parsedValue;
                            return;
                        }
                        Debug.LogError($"[AnalyseStringResult Value Set] type not right. key: {variable.Key}, varType: {variable.Type}, setValue: {value}, setValueType: {value?.GetType()}");
                        return;
                    }
                    case InputStringType.ListIndexRef:
                    {
                        var list = this.param.Get<IList>("list");
                        var index = this.param.Get<int>("index");
                        // The non-generic indexer on a typed list such as List<float> throws
                        // ArgumentException for a value of another type.
                        list[index] = value;
                        return;
                    }
                    case InputStringType.TableKeyRef:
                    {
                        var table = this.param.Get<StringObjectDictionary>("table");
                        var key = this.param.Get<string>("key");
                        // Set creates the key if it is missing or overwrites it if present.
                        table.Set(key, value);
                        return;
                    }
                    case InputStringType.None:
                    default:
                        // Flowchart and FunctionResult results are readable but not writable,
                        // which is why SetValueByString rejects them beforehand.
                        Debug.LogError($"[VariableManager AnalyseStringResult Setter] type is not able to set type:{this.type}");
                        return;
                }
            }
        }
    }

    /// <summary>
    /// The kinds of target a path segment can resolve to; None means nothing has matched yet.
    /// </summary>
    private enum InputStringType
    {
        None,
        Flowchart,
        FunctionResult,
        TableKeyRef,
        Variable,
        ListIndexRef,
    }
}
