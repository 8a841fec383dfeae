/*
 * Indexes resource groups by tag from configuration. Each configured group is filed under each of
 * its tags, and groups tagged zhCN, enUS or ja are also added to a separate language index. Bundle
 * names from the asset list that no config names become extra groups tagged only Event. Init fills
 * dictionaries created in the constructor using Dictionary.Add, so a repeated group name, or a
 * second Init with the same data, throws.
 */
using System.Collections.Generic;
using System;

namespace PELTARO.Game
{
    public class ResGroupTagDict
    {
        Dictionary<ResTag, List<string>> tagToGroupListDict;
        Dictionary<ResTag, List<string>> languageTagToGroupListDict;
        Dictionary<string, ResGroupConfig> groupConfigDict;

        List<ResTag> languageTagList = new List<ResTag>(){
            ResTag.zhCN,
            ResTag.enUS,
            ResTag.ja
        };
        public ResGroupTagDict()
        {
            tagToGroupListDict = new Dictionary<ResTag, List<string>>();
            languageTagToGroupListDict = new Dictionary<ResTag, List<string>>();
            groupConfigDict = new Dictionary<string, ResGroupConfig>();
        }

        public void Init(List<AssetBundleAssetListStruct> _groupAssetIdInfoList, List<ResGroupConfig> resGroupConfigList)
        {
            foreach (ResGroupConfig config in resGroupConfigList)
            {
                var groupName = config.groupName;
                groupConfigDict.Add(config.groupName, config);
                foreach(var tag in config.tagList)
                {
                    if(!tagToGroupListDict.ContainsKey(tag))
                    {
                        tagToGroupListDict.Add(tag, new List<string>());
                    }
                    tagToGroupListDict[tag].Add(groupName);
                    if(languageTagList.Contains(tag))
                    {
                        if(!languageTagToGroupListDict.ContainsKey(tag))
                        {
                            languageTagToGroupListDict.Add(tag, new List<string>());
                        }
                        languageTagToGroupListDict[tag].Add(groupName);
                    }
                }
            }
            // Makes sure the Event list exists, so the loop below can append to it even when no
            // config uses Event.
            if(!tagToGroupListDict.ContainsKey(ResTag.Event))
            {
                tagToGroupListDict.Add(ResTag.Event, new List<string>());
            }
                // event list
            foreach (var abStruct in _groupAssetIdInfoList)
            {
                var abName = abStruct.abName;
                // A configured group keeps its own tags; only unknown bundle names become Event
                // groups.
                if (!groupConfigDict.ContainsKey(abName))
                {
                    groupConfigDict.Add(abName, new ResGroupConfig() { groupName = abName, tagList = new List<ResTag>() { ResTag.Event } });
                    tagToGroupListDict[ResTag.Event].Add(abName);
                }
            }
        }

        public List<string> GetResGroupListByTag(ResTag resTag)
        {
            // Indexes directly, so a tag that no group used throws KeyNotFoundException; Event
            // never throws after Init.
            return tagToGroupListDict[resTag];
        }

        public List<ResTag> GetGroupResTag(string groupName)
        {
            return groupConfigDict[groupName].tagList;
        }

        public bool IsLanguageGroup(string groupName)
        {
            // True when any of the group's tags is one of the three language tags; an unknown
            // group throws from GetGroupResTag.
            return GetGroupResTag(groupName).Exists(resTag => languageTagList.Contains(resTag));
        }
    }    
}
