/*
 * Component with empty Start and Update, so it adds no behaviour.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Video;

public class S4P3AnimHandler : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
