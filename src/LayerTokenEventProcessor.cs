using System;
using System.Collections.Generic;

/// <summary>
/// Decides show or hide from tokens held in ordered layers: the first layer in the list that
/// holds a token (or is an Always layer) decides. A Toggle layer with tokens hides, an
/// EveryShowOrHideWork layer with tokens shows (and re-sends on every add or remove of its own),
/// AlwaysDo hides and AlwaysShow shows when reached. The action runs when the decision changes.
/// </summary>
public class LayerTokenEventProcessor
{
    public enum LayerType
    {
        Toggle,
        EveryShowOrHideWork,
        AlwaysDo,
        AlwaysShow,
    }

    public class Config
    {
        public string layer;
        public LayerType type;

        public Config(string _layer, LayerType _type)
        {
            layer = _layer;
            type = _type;
        }
    }

    Action<object> doShow;
    Action<object> doHide;
    List<Config> configList;
    Dictionary<string, List<object>> tokenDict = new Dictionary<string, List<object>>();
    bool? isShown;

    public LayerTokenEventProcessor(Action<object> doShow, Action<object> doHide, List<Config> configList)
    {
        this.doShow = doShow;
        this.doHide = doHide;
        this.configList = configList;
        configList.ForEach(config => tokenDict[config.layer] = new List<object>());
    }

    public void AddToken(object token, string layer)
    {
        var tokens = tokenDict[layer];
        if (tokens.Contains(token))
            return;
        tokens.Add(token);
        Refresh(token, layer);
    }

    public void RemoveToken(object token, string layer)
    {
        if (!tokenDict[layer].Remove(token))
            return;
        Refresh(token, layer);
    }

    void Refresh(object token, string changedLayer)
    {
        bool show = false;
        Config decider = null;
        foreach (var config in configList)
        {
            if (config.type == LayerType.AlwaysDo || config.type == LayerType.AlwaysShow || tokenDict[config.layer].Count > 0)
            {
                decider = config;
                show = config.type == LayerType.EveryShowOrHideWork || config.type == LayerType.AlwaysShow;
                break;
            }
        }
        if (decider == null)
            return;

        bool resend = decider.layer == changedLayer && decider.type == LayerType.EveryShowOrHideWork;
        if (isShown == show && !resend)
            return;
        isShown = show;
        if (show)
            doShow?.Invoke(token);
        else
            doHide?.Invoke(token);
    }
}
