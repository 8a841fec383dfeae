/*
 * Serializable lists of content and term entries, which VariableLocalizationMgr merges into one
 * lookup keyed by content, custom entries first.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class VariableLocalizationConfig
{
    public List<VariableLocalizationInfo> customInfoList = new List<VariableLocalizationInfo>();
    public List<VariableLocalizationInfo> generatedInfoList = new List<VariableLocalizationInfo>();
}


[Serializable]
public class VariableLocalizationInfo
{
    public string content;
    public string term;
}
