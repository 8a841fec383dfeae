/*
 * Defines the contract InputMgr dispatches through, the input and game action enums, and
 * InputTable, which turns a raw input action into a game action and invokes the InputEvent
 * registered for it. The lookup checks the table's own overrides, then the shared defaults, and
 * falls back to None. Banned inputs are never handled and stop the manager's search; otherwise a
 * Modal table stops it unless the mapped game action is whitelisted, and an Add table always lets
 * it through.
 */
using System.Collections.Generic;


public interface IInputTable
{
    bool ActionAvailable(InputActionEnum inputAction);
    void FireAction(InputActionEnum inputAction);
    void FireTwoAxisAction(InputActionEnum inputAction, float _axisX, float _axisY);
    bool IfSearchNextTable(InputActionEnum _inputActionEnum);
}

public enum InputActionEnum
{
    MouseScrollerUp,
    MouseScrollerDown,
    ActionButton,
    Alpha1,
    Alpha2,
    Alpha3,
    Alpha4,
    CtrlDown,
    CtrlUp,
    Map,
    Journal,
    Items,
    Escape,
    Mouse0Up,

    MoveAxis
}

public enum InputTableType
{
    Add,
    Modal //each behind do not process event     before next table will process event
}

public enum GameActionEnum
{
    None,

    Action,
    Back,
    PauseMenu,
    Move
}

public class InputTable : IInputTable
{
    /// <summary>
    /// Shared by every table; per-table entries in inputToGameActionDict take precedence, and an
    /// input found in neither maps to None.
    /// </summary>
    static readonly Dictionary<InputActionEnum, GameActionEnum> defaultInputToGameActionDict =
            new Dictionary<InputActionEnum, GameActionEnum>
    {
        { InputActionEnum.Escape, GameActionEnum.PauseMenu },
        { InputActionEnum.ActionButton, GameActionEnum.Action },

        { InputActionEnum.MoveAxis, GameActionEnum.Move},
    };

    /// <summary>
    /// Modal by default, so a new table keeps inputs it does not handle from reaching tables below.
    /// </summary>
    public InputTableType Type { get; set; } = InputTableType.Modal;
    string name;
    Dictionary<GameActionEnum, InputEvent> inputEventDict = new Dictionary<GameActionEnum, InputEvent>();
    HashSet<GameActionEnum> modalWhiteList = new HashSet<GameActionEnum>();

    Dictionary<InputActionEnum, GameActionEnum> inputToGameActionDict = new Dictionary<InputActionEnum, GameActionEnum>();
    HashSet<InputActionEnum> bannedInputEvent = new HashSet<InputActionEnum>();

    public InputTable(string _name = "")
    {
        name = _name;
    }

    public void RegisterEvent(GameActionEnum gameAction, InputEvent inputEvent)
    {
        // Replaces any earlier event for the same game action. A null event still makes the action
        // count as available, so it claims the input and stops the search while invoking nothing.
        inputEventDict[gameAction] = inputEvent;
    }

    public void UnregisterEvent(GameActionEnum gameAction)
    {
        if (inputEventDict.ContainsKey(gameAction))
        {
            inputEventDict.Remove(gameAction);
        }
    }

    /// <summary>
    /// ban input action, prevent event behind trigger
    /// </summary>
    /// <param name="action"></param>
    public void BanInputEvent(InputActionEnum action)
    {
        bannedInputEvent.Add(action);
    }

    public void AddToModalWhiteList(GameActionEnum _gameActionEnum)
    {
        modalWhiteList.Add(_gameActionEnum);
    }

    public void SetModalWhiteListEscape()
    {
        // Also forces Modal, so an Add table becomes blocking for everything except PauseMenu.
        Type = InputTableType.Modal;
        modalWhiteList.Add(GameActionEnum.PauseMenu);
    }

    public void SetEscapeToBack()
    {
        // Affects this table only; after it, a PauseMenu whitelist no longer lets Escape pass a
        // Modal table.
        inputToGameActionDict[InputActionEnum.Escape] = GameActionEnum.Back;
    }

    public void SetMouse0UpToAction()
    {
        inputToGameActionDict[InputActionEnum.Mouse0Up] = GameActionEnum.Action;
    }


    /// <summary>
    /// Example: after SetEscapeToBack, Escape gives Back, ActionButton gives Action from the
    /// defaults, and Alpha1 gives None.
    /// </summary>
    GameActionEnum GetGameAction(InputActionEnum _inputAction)
    {
        if (inputToGameActionDict.ContainsKey(_inputAction))
        {
            return inputToGameActionDict[_inputAction];
        }
        else if (defaultInputToGameActionDict.ContainsKey(_inputAction))
        {
            return defaultInputToGameActionDict[_inputAction];
        }
        else
        {
            return GameActionEnum.None;
        }
    }

    #region IInputTable interface
    public bool ActionAvailable(InputActionEnum inputAction)
    {
        if (bannedInputEvent.Contains(inputAction))
        {
            // Reported as unhandled, and IfSearchNextTable stops the search here, so the input is
            // swallowed: tables below get nothing, or a (0, 0) move axis.
            return false;
        }
        return inputEventDict.ContainsKey(GetGameAction(inputAction));
    }

    public void FireAction(InputActionEnum inputAction)
    {
        if (bannedInputEvent.Contains(inputAction))
        {
            return;
        }

        var gameAction = GetGameAction(inputAction);
        if (inputEventDict.ContainsKey(gameAction))
        {
            inputEventDict[gameAction]?.InvokeEvent();
        }
    }

    public void FireTwoAxisAction(InputActionEnum inputAction, float _axisX, float _axisY)
    {
        if (bannedInputEvent.Contains(inputAction))
        {
            return;
        }

        var gameAction = GetGameAction(inputAction);
        if (inputEventDict.ContainsKey(gameAction))
        {
            inputEventDict[gameAction]?.InvokeTwoAxisEvent(_axisX, _axisY);
        }
    }

    public bool IfSearchNextTable(InputActionEnum _inputActionEnum)
    {
        // InputMgr asks this only after ActionAvailable returned false. Example: a table set up
        // with SetModalWhiteListEscape passes Escape down because it maps to PauseMenu, but blocks
        // ActionButton, which maps to Action.
        return !bannedInputEvent.Contains(_inputActionEnum) &&
            (Type != InputTableType.Modal || modalWhiteList.Contains(GetGameAction(_inputActionEnum)));
    }
    #endregion
}
