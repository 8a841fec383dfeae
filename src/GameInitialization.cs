/*
 * Before the first scene loads, this makes invariant culture the default for number and text
 * formatting.
 */
using UnityEngine;
using Zenject;
using System.Globalization;

public static class GameInitialization
{
 
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void InitBeforeSceneLoad()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
    }

}
