/*
 * Keeps the stack of open menus. ShowMenu gets a menu from GetOrCreate, which reuses it or builds
 * it, then appends it to showingList and moves the top role to it. DismissMenu takes a menu out of
 * both collections and hands the top role back to the menu below. It destroys the menu only after
 * its hide ends. menuDict holds the live instances by name, and showingList orders the visible
 * ones with the top last. The pause action has no effect until Init has registered the input
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTARO.Game.Menu;
using UnityEngine;
using Zenject;

/// <summary>
/// The menu stack. A menu is the prefab Resources/Menu/&lt;name&gt;, made through the container each
/// time it is shown and terminated and destroyed once its hide ends; the last shown menu is the top
/// one. The main scene's base input table opens the pause menu (OptionMenu) on the pause action.
/// </summary>
public class MenuMgr : Manager
{
    public const string MENU_PATH = "Menu/";

    [Inject]
    DiContainer container;
    [Inject]
    InputMgr inputMgr;

    InputTable inputTable = new InputTable("MenuMgr");

    Dictionary<string, IMenuController> menuDict = new Dictionary<string, IMenuController>();
    List<IMenuController> showingList = new List<IMenuController>();

    public override void Init()
    {
        // If OptionMenu is already showing, pressing pause again finds the same instance and stops
        // at the already-showing check with a warning.
        inputTable.RegisterEvent(GameActionEnum.PauseMenu, new InputEvent(() => ShowMenu(MenuName.OptionMenu)));
        inputMgr.Add(inputTable);
    }

    public void ShowMenu(string _name, Action _onShown = null, IStringObjectDict _param = null)
    {
        var menu = GetOrCreate(_name);
        if (menu == null)
        {
            Debug.LogError("[MenuMgr ShowMenu] no menu: " + _name);
            return;
        }
        if (showingList.Contains(menu))
        {
            Debug.LogWarning("[MenuMgr ShowMenu] menu already showing: " + _name);
            return;
        }

        // Top still names the old menu here, because the new one is appended only on the next
        // line. Init runs before GainTop and Show, so the parameters are in place before the menu
        // takes focus or animates.
        Top?.LostTop();
        showingList.Add(menu);
        menu.Init(_param);
        menu.GainTop();
        menu.Show(_onShown);
    }

    /// <summary>
    /// The showing menu of this name; null if none.
    /// </summary>
    public IMenuController GetMenuController(string _name)
    {
        menuDict.TryGetValue(_name, out var menu);
        return menu;
    }

    public void DismissMenu(string _name, Action _onDone = null)
    {
        var menu = showingList.Find(m => m.Name == _name);
        if (menu == null)
        {
            Debug.LogWarning("[MenuMgr DismissMenu] menu not showing: " + _name);
            _onDone?.Invoke();
            return;
        }
        DismissMenu(menu, _onDone);
    }

    public void DismissMenu(IMenuController _menu, Action _onDone = null)
    {
        // A null or already dismissed menu still gets its callback, so a chained caller such as
        // DismissAllMenu keeps going.
        if (_menu == null || !showingList.Contains(_menu))
        {
            Debug.LogWarning("[MenuMgr DismissMenu] menu not showing: " + _menu?.Name);
            _onDone?.Invoke();
            return;
        }

        // This is read before Remove, because after removal Top names the menu below.
        bool wasTop = Top == _menu;
        showingList.Remove(_menu);
        // The entry is dropped at once. A ShowMenu of the same name during the hide therefore
        // builds a fresh instance instead of reusing the dying one.
        menuDict.Remove(_menu.Name);
        if (wasTop)
        {
            _menu.LostTop();
            Top?.GainTop();
        }
        // The cast to Component holds because GetOrCreate only stores menus found by GetComponent.
        _menu.Hide(() =>
        {
            _menu.Terminate();
            UnityEngine.Object.Destroy((_menu as Component).gameObject);
            _onDone?.Invoke();
        });
    }

    /// <summary>
    /// Dismisses the showing menus from the top down, each after the one above it has hidden.
    /// </summary>
    public void DismissAllMenu(Action _onDone = null)
    {
        var top = Top;
        if (top == null)
        {
            _onDone?.Invoke();
            return;
        }
        // With A, B and C showing, C hides first, then B, then A. The next call finds Top null and
        // runs _onDone.
        DismissMenu(top, () => DismissAllMenu(_onDone));
    }

    public bool ShowingMenuContains(string _name)
    {
        return showingList.Any(m => m.Name == _name);
    }

    IMenuController Top => showingList.Count > 0 ? showingList[showingList.Count - 1] : null;

    IMenuController GetOrCreate(string _name)
    {
        // The Component cast uses Unity's null check, so an entry whose object was destroyed
        // elsewhere is replaced by a new instance.
        if (menuDict.TryGetValue(_name, out var menu) && (menu as Component) != null)
        {
            return menu;
        }

        var prefab = Resources.Load<GameObject>(MENU_PATH + _name);
        if (prefab == null)
        {
            return null;
        }
        // Going through the container injects the new menu's dependencies.
        var go = container.InstantiatePrefab(prefab, null);
        go.name = _name;
        menu = go.GetComponent<IMenuController>();
        if (menu == null)
        {
            Debug.LogError("[MenuMgr] prefab has no IMenuController: " + _name);
            UnityEngine.Object.Destroy(go);
            return null;
        }
        // The menu is stored only after its component check passes, so menuDict never holds a menu
        // whose object was just destroyed.
        menuDict[_name] = menu;
        return menu;
    }

    public override void OnDestroy()
    {
        inputMgr.Remove(inputTable);
        // Menus already destroyed are skipped. The rest are terminated and destroyed, even if they
        // are hidden.
        foreach (var menu in menuDict.Values)
        {
            if ((menu as Component) == null)
            {
                continue;
            }
            menu.Terminate();
            UnityEngine.Object.Destroy((menu as Component).gameObject);
        }
        menuDict.Clear();
        showingList.Clear();
    }
}
