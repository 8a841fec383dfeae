/*
 * Tracks distinct non-null tokens, firing one callback when the set goes from empty to holding a
 * token and another when its last token is removed, so many holders share one on/off state.
 */
using System.Collections.Generic;

public class SimpleTokenEventProcessor
{
    System.Action<object> tokenExistAction = null;
    System.Action<object> allTokenRemovedAction = null;

    List<object> tokenList = new List<object>();

    public SimpleTokenEventProcessor(System.Action<object> _eventTokenExist, System.Action<object> _eventAllTokenRemoved)
    {
        tokenExistAction = _eventTokenExist;
        allTokenRemovedAction = _eventAllTokenRemoved;
    }

    public void AddToken(object _token, object _param = null)
    {
        if (_token == null || tokenList.Contains(_token))
            return;

        // Checked before the add, so only the first token fires; later or repeated tokens fire
        // nothing.
        if (tokenList.Count == 0)
            tokenExistAction?.Invoke(_param);

        tokenList.Add(_token);
    }

    public void RemoveToken(object _token, object _param = null)
    {
        if (_token == null || !tokenList.Contains(_token))
            return;

        tokenList.Remove(_token);

        if (tokenList.Count == 0)
            allTokenRemovedAction?.Invoke(_param);
    }

    /// <summary>
    /// Fires neither action, so a later AddToken fires tokenExistAction again.
    /// </summary>
    public void Clear()
    {
        tokenList.Clear();
    }

    public bool IsOn
    {
        get
        {
            return tokenList.Count > 0;
        }
    }

    /// <summary>
    /// Replays the current state's callback, with a null parameter.
    /// </summary>
    public void Refresh()
    {
        if (tokenList.Count > 0)
            tokenExistAction?.Invoke(null);
        else
            allTokenRemovedAction?.Invoke(null);
    }
}
