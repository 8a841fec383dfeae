/*
 * Starts coroutines on this MonoBehaviour, either from a prepared iterator or from a delegate
 * given a GameObject and parameter.
 */
using UnityEngine;
using System.Collections;

public class CoroutineManager : MonoBehaviour
{
    /// <summary>
    /// Factory that the second StartCo calls once, passing its GameObject and parameter through
    /// unchanged.
    /// </summary>
    public delegate IEnumerator CoroutineDelegate(GameObject go, object parameter);

    /// <summary>
    /// Coroutineを開始
    /// </summary>
    public Coroutine StartCo(IEnumerator coroutine)
    {
        return StartCoroutine(coroutine);
    }

    /// <summary>
    /// Coroutineを開始
    /// </summary>
    public Coroutine StartCo(GameObject _go, object _parameter, CoroutineDelegate _coroutine)
    {
        return StartCoroutine(_coroutine(_go, _parameter));
    }

    private void InEditorSituation(IEnumerator _coroutine)
    {

    }
}
