/*
 * Gives MonoBehaviour subclasses a static instance fetched from Locator by type name.
 */
using UnityEngine;
using System;

[Obsolete]
public class MonoInstance<T> : MonoBehaviour where T : class
{
    public static T instance
    {
        get { return Locator.GetInstance<T>(); }
    }
}
