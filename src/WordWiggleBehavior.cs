/*
 * Text animator behaviour for the "wordwig" tag. It moves characters so that each run of
 * consecutive character indices shares one random unit direction. SetDefaultValues takes the
 * wiggle defaults, SetModifier lets a= and f= override amplitude and frequency, and Initialize
 * seeds one direction. ApplyEffect then runs per character, starting a new word whenever the index
 * skips ahead. Directions persist, so a word keeps its direction from frame to frame.
 */
using DG.Tweening;
using Febucci.UI.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins;

// 这是文本中可用的修饰符的名称，用于激活此行为
/// <summary>
/// <wordwig a=0.15 f=7.67></wordwig>
/// 字符级别同下效果。
/// 如果同时使用wiggle 显示效果会非常奇怪。
/// </summary>
[Preserve, EffectInfo("wordwig")]
class WordWiggleBehavior : BehaviorBase {
    // 默认情况下，我们使用“摆动”作为名称，但是也可以使用其他任何东西。
    // 重要的是它们与EffectInfo属性匹配
    public const string wordWiggle = "wordWiggle";

    /// <summary>
    /// These defaults are replaced by SetDefaultValues.
    /// </summary>
    float amplitude = 0.15f;
    float frequency = 7.67f;

    List<Vector3> directionList = new List<Vector3>();
    int wordIndex = 0;

    // 在调用它之前，这将在第一行上被调用一次
    // 因此，您可以设置其他行为没有的任何默认值
    public override void SetDefaultValues(BehaviorDefaultValues data) {
        amplitude = data.defaults.wiggleAmplitude;
        frequency = data.defaults.wiggleFrequency;
    }

    // 在第一次调用ApplyEffect之前调用一次。
    // 在这里，您可以初始化对应用效果很重要的任何东西(对于对数组使用“charactersCount”字段)
    public override void Initialize(int charactersCount) {
        base.Initialize(charactersCount); // -> 这会自动设置字符计数，以防你不知道

        // 你可以做任何你想做的事，这里是随机效果的例子
        RandomDirection();
        // Marks the first character as unknown, so the next ApplyEffect records it.
        firstChar = -1;
    }

    void RandomDirection() {
        directionList.Add(Random.insideUnitCircle.normalized);
    }

    // 当使用<wiggle amplitude ="0.01f"调用修饰符的开放标记尖括号时调用
    // f="100.67f">
    // 您可以参考“EffectModifiers.cs”来了解不同的变量应如何转换
    public override void SetModifier(string modifierName, string modifierValue) {
        switch (modifierName) {
            case "a":
            ApplyModifierTo(ref amplitude, modifierValue);
            break;

            case "f":
            ApplyModifierTo(ref frequency, modifierValue);
            break;
        }
    }
    // 这是主要行为:您可以在这里操作角色的顶点
    // 这将针对文本中的每个字符调用，基于它们的“charIndex”
    public override void ApplyEffect(ref CharacterData data, int charIndex) {
        if (firstChar == -1) {
            firstChar = charIndex;
        }
        // Seeing the first recorded index again marks the start of a new pass, so the word
        // counters reset.
        if (firstChar == charIndex) {
            wordIndex = 0;
            lastCharIndex = 0;
        }

        // A gap in indices starts a new word. Example: indices 0,1,2,4,5 give words 0,0,0,1,1.
        if(charIndex - lastCharIndex > 1) {
            wordIndex++;
        }

        // Adds directions lazily, one per newly seen word.
        while (directionList.Count <= wordIndex) {
            RandomDirection();
        }

        // The offset is the word's direction times sin(time*frequency + wordIndex) times amplitude
        // and intensity. The wordIndex phase shift desynchronises the words. Example: with a=0.15
        // and f=7.67, word 1 at time 0 moves 0.15*sin(1), about 0.126, times intensity.
        TextUtilities.MoveChar(data.vertices, directionList[wordIndex] * Mathf.Sin(time.timeSinceStart * frequency + wordIndex) * amplitude * uniformIntensity);

        lastCharIndex = charIndex;
    }

    // 这会在调试模式下显示为字树节点信息。
    public override string ToString() {
        return $"freq: {frequency}\n" +
               $"ampl: {amplitude}" +
                    "\n" +
                    base.ToString();
    }

    private int firstChar = -1;
    private int lastCharIndex = -1;
}
