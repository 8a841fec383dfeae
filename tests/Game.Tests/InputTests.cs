/*
 * Drives InputMgr with key taps on a booted game and records which table handles each action.
 * Tables stack with the latest on top, and changes apply only after a frame. A modal table blocks
 * those below except its white list, and blocked tables get a zero move.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InputTests : GameTest
{
    private readonly List<string> fired = new List<string>();
    private readonly InputMgr input;

    public InputTests()
    {
        input = Boot().Resolve<InputMgr>();
    }

    private InputTable Table(string name, InputTableType type, params GameActionEnum[] actions)
    {
        var table = new InputTable(name) { Type = type };
        foreach (GameActionEnum action in actions)
        {
            // Each handler records table name and action, so the list shows both who handled a key
            // and in what order.
            table.RegisterEvent(action, new InputEvent(() => fired.Add(name + ":" + action)));
        }
        return table;
    }

    private void Tap(KeyCode key)
    {
        Input.TapKey(key);
        PlayerLoop.Run(2);
    }

    [Fact]
    public void KeyFiresTheActionOfTheTopTable()
    {
        InputTable lower = Table("lower", InputTableType.Add, GameActionEnum.Action, GameActionEnum.PauseMenu);
        InputTable top = Table("top", InputTableType.Add, GameActionEnum.Action);
        input.Add(lower);
        input.Add(top);
        PlayerLoop.Step();

        // Space and Return both map to Action and Escape to PauseMenu. Top takes Action, and
        // PauseMenu, which top lacks, falls through to lower.
        Tap(KeyCode.Space);
        Tap(KeyCode.Escape);
        Assert.Equal(new[] { "top:Action", "lower:PauseMenu" }, fired);

        input.Remove(top);
        PlayerLoop.Step();
        Tap(KeyCode.Return);
        Assert.Equal("lower:Action", fired[2]);
    }

    [Fact]
    public void TableChangesApplyAfterTheFrameAndCancelOut()
    {
        InputTable table = Table("t", InputTableType.Add, GameActionEnum.Action);
        input.Add(table);
        Input.PressKey(KeyCode.Space);
        PlayerLoop.Step();
        // The table added this frame is not live yet, so the held Space fires nothing.
        Assert.Empty(fired);

        // Remove and Add in one frame cancel out, leaving the table registered, and the tap fires
        // it once.
        input.Remove(table);
        input.Add(table);
        Input.ReleaseKey(KeyCode.Space);
        PlayerLoop.Step();
        Tap(KeyCode.Space);
        Assert.Equal(new[] { "t:Action" }, fired);
    }

    [Fact]
    public void ModalBlocksLowerTablesButForItsWhiteList()
    {
        InputTable lower = Table("lower", InputTableType.Add, GameActionEnum.Action, GameActionEnum.PauseMenu);
        InputTable modal = Table("modal", InputTableType.Modal, GameActionEnum.Back);
        input.Add(lower);
        input.Add(modal);
        PlayerLoop.Step();

        Tap(KeyCode.Space);
        Tap(KeyCode.Escape);
        Assert.Empty(fired);

        // Escape reaches lower's PauseMenu only once the escape white list is set, and Space only
        // once Action is white-listed. SetEscapeToBack then makes Escape fire the modal's own
        // Back. Banning ActionButton keeps Space from every table, so the count stays 3.
        modal.SetModalWhiteListEscape();
        Tap(KeyCode.Escape);
        modal.AddToModalWhiteList(GameActionEnum.Action);
        Tap(KeyCode.Space);
        Assert.Equal(new[] { "lower:PauseMenu", "lower:Action" }, fired);

        modal.SetEscapeToBack();
        Tap(KeyCode.Escape);
        Assert.Equal("modal:Back", fired[2]);

        modal.BanInputEvent(InputActionEnum.ActionButton);
        Tap(KeyCode.Space);
        Assert.Equal(3, fired.Count);
    }

    [Fact]
    public void BlockedTablesGetAZeroMoveAxis()
    {
        var moves = new List<string>();
        var lower = new InputTable("lower") { Type = InputTableType.Add };
        lower.RegisterEvent(GameActionEnum.Move, new InputEvent((x, y) => moves.Add("lower " + x + "," + y)));
        var top = new InputTable("top") { Type = InputTableType.Add };
        top.RegisterEvent(GameActionEnum.Move, new InputEvent((x, y) => moves.Add("top " + x + "," + y)));
        // Created with no Type set, this table still blocks the ones below once added.
        var modal = new InputTable("modal");
        input.Add(lower);
        input.Add(top);
        PlayerLoop.Step();

        Input.PressKey(KeyCode.D);
        PlayerLoop.Step();
        Assert.Equal(new[] { "top 1,0", "lower 1,0" }, moves);

        input.Add(modal);
        PlayerLoop.Step();
        // The list is cleared after the frame the modal joins, so only frames with it in place
        // count. D is still held, yet each table is called with 0,0.
        moves.Clear();
        PlayerLoop.Step();
        Assert.Equal(new[] { "top 0,0", "lower 0,0" }, moves);
    }

    [Fact]
    public void ATableThatBansTheMoveAxisGivesLowerTablesAZeroMove()
    {
        var moves = new List<string>();
        var lower = new InputTable("lower") { Type = InputTableType.Add };
        lower.RegisterEvent(GameActionEnum.Move, new InputEvent((x, y) => moves.Add("lower " + x + "," + y)));
        var top = new InputTable("top") { Type = InputTableType.Add };
        top.BanInputEvent(InputActionEnum.MoveAxis);
        input.Add(lower);
        input.Add(top);
        PlayerLoop.Step();

        Input.PressKey(KeyCode.D);
        PlayerLoop.Step();
        Assert.Equal(new[] { "lower 0,0" }, moves);
    }
}
