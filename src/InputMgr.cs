/*
 * Polls Unity's keyboard, mouse and axis input once per frame in Tick and routes each recognised
 * input to a stack of IInputTable instances, starting from the most recently added table and
 * working down. A discrete input stops at the first table that handles it or refuses to pass it
 * on, while the move axis goes down the whole stack, with tables under a blocking one getting
 * zeros. Add and Remove only record pending changes, which Tick applies after the frame's
 * dispatch, so the stack never changes while being walked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;


public class InputMgr : ITickable
{
    public const float MOUSE_SCROLL_ZONE = .1f;
    public const string INPUT_MGR = "InputMgr";

    /// <summary>
    /// Index 0 is the bottom; the last element is the top table, which sees every input first.
    /// </summary>
    List<IInputTable> tableStack = new List<IInputTable>();
    /// <summary>
    /// Pending net change per table since the last Tick: each Add counts one up, each Remove one
    /// down, so an Add then Remove in the same frame nets zero and leaves the stack untouched.
    /// </summary>
    Dictionary<IInputTable, int> tableOptDict = new Dictionary<IInputTable, int>();

    public void Tick()
    {
        // Taken once before dispatch; with an empty stack it is -1 and the dispatch loops do
        // nothing.
        var tableStackCountMinusOne = tableStack.Count - 1;

        if (Input.GetAxis("Mouse ScrollWheel") >= MOUSE_SCROLL_ZONE)
        {
            FireInputActionEvent(InputActionEnum.MouseScrollerUp, tableStackCountMinusOne);
        }
        if (Input.GetAxis("Mouse ScrollWheel") <= -MOUSE_SCROLL_ZONE)
        {
            FireInputActionEvent(InputActionEnum.MouseScrollerDown, tableStackCountMinusOne);
        }

        if (Input.GetKeyDown(KeyCode.Space) ||
            Input.GetKeyDown(KeyCode.Return) ||
            Input.GetButtonDown("Submit"))
        {
            FireInputActionEvent(InputActionEnum.ActionButton, tableStackCountMinusOne);
        }

        if (Input.GetMouseButtonUp(0))
        {
            FireInputActionEvent(InputActionEnum.Mouse0Up, tableStackCountMinusOne);
        }

        if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            FireInputActionEvent(InputActionEnum.Alpha1, tableStackCountMinusOne);
        }
        if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            FireInputActionEvent(InputActionEnum.Alpha2, tableStackCountMinusOne);
        }
        if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            FireInputActionEvent(InputActionEnum.Alpha3, tableStackCountMinusOne);
        }
        if (Input.GetKeyUp(KeyCode.Alpha4))
        {
            FireInputActionEvent(InputActionEnum.Alpha4, tableStackCountMinusOne);
        }
        if (Input.GetKeyUp(KeyCode.M))
        {
            FireInputActionEvent(InputActionEnum.Map, tableStackCountMinusOne);
        }
        if (Input.GetKeyUp(KeyCode.J))
        {
            FireInputActionEvent(InputActionEnum.Journal, tableStackCountMinusOne);
        }
        if (Input.GetKeyUp(KeyCode.I))
        {
            FireInputActionEvent(InputActionEnum.Items, tableStackCountMinusOne);
        }
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            FireInputActionEvent(InputActionEnum.Escape, tableStackCountMinusOne);
        }
        
        if (Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
        {
            FireInputActionEvent(InputActionEnum.CtrlDown, tableStackCountMinusOne);
        }
        if (Input.GetKeyUp(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.RightControl))
        {
            // Releasing one Control key while the other is still held fires no CtrlUp, which only
            // comes once both are up.
            if (!(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {
                FireInputActionEvent(InputActionEnum.CtrlUp, tableStackCountMinusOne);
            }
        }

        // Reuses the scroll threshold as a dead zone: a reading of 0.05 becomes 0, while -0.3
        // passes through unchanged.
        var deadZone = InputMgr.MOUSE_SCROLL_ZONE;
        var horizontal = Input.GetAxis("Horizontal");
        horizontal = Mathf.Abs(horizontal) < deadZone ? 0f : horizontal;
        var vertical = Input.GetAxis("Vertical");
        vertical = Mathf.Abs(vertical) < deadZone ? 0f : vertical;
        // Sent every frame even when both axes are zero, so handlers see movement stop.
        FireTwoAxisInputActionEvent(InputActionEnum.MoveAxis, horizontal, vertical, tableStackCountMinusOne);

        // Runs after dispatch, so a table added or removed by a handler this frame only starts or
        // stops receiving input from the next Tick.
        if (tableOptDict.Count != 0)
        {
            foreach (var tableOpt in tableOptDict)
            {
                var table = tableOpt.Key;
                var opt = tableOpt.Value;
                // A positive net count appends the table on top if absent, a negative one removes
                // it if present; adding a present table or removing an absent one does nothing.
                if (opt > 0)
                {
                    if (!tableStack.Contains(table))
                    {
                        tableStack.Add(table);
                    }
                }
                else if (opt < 0)
                {
                    if (tableStack.Contains(table))
                    {
                        tableStack.Remove(table);
                    }
                }
            }
            tableOptDict.Clear();
        }
    }

    public void Add(IInputTable _table)
    {
        if (_table == null)
        {
            Debug.LogError("[InputMgr Register] table is null");
            return;
        }
        AddToOptDict(_table);
        tableOptDict[_table]++;
    }

    public void Remove(IInputTable _table)
    {
        if (_table == null)
        {
            Debug.LogError("[InputMgr Unregister] table is null");
            return;
        }
        AddToOptDict(_table);
        tableOptDict[_table]--;
    }

    /// <summary>
    /// Seeds a zero entry so Add and Remove can adjust the count with an indexer without hitting a
    /// missing key.
    /// </summary>
    void AddToOptDict(IInputTable _table)
    {
        if (!tableOptDict.ContainsKey(_table))
        {
            tableOptDict.Add(_table, 0);
        }
    }

    void FireInputActionEvent(InputActionEnum _inputAction, int _topTableIndex)
    {
        // The first table that can handle the action consumes it; a table that cannot handle it
        // ends the walk unless it allows the search to continue.
        for (var i = _topTableIndex; i > -1; i--)
        {
            var table = tableStack[i];
            if (table.ActionAvailable(_inputAction))
            {
                table.FireAction(_inputAction);
                break;
            }
            else
            {
                if (!table.IfSearchNextTable(_inputAction))
                {
                    break;
                }
            }
        }
    }

    void FireTwoAxisInputActionEvent(InputActionEnum _inputAction, float _axisX, float _axisY, 
            int _topTableIndex)
    {
        // Unlike the discrete walk, handling the axis does not stop it, so every table above the
        // first blocking one gets the real values; from the blocker down, ifInvoke is false and
        // each table gets (0, 0) whether or not it handles the action.
        var ifInvoke = true;
        for (var i = _topTableIndex; i > -1; i--)
        {
            var table = tableStack[i];
            if (ifInvoke)
            {
                if (table.ActionAvailable(_inputAction))
                {
                    table.FireTwoAxisAction(_inputAction, _axisX, _axisY);
                }
                else
                {
                    if (!table.IfSearchNextTable(_inputAction))
                    {
                        ifInvoke = false;
                    }
                }
            }
            else
            {
                table.FireTwoAxisAction(_inputAction, 0, 0);
            }
        }
    }
}
