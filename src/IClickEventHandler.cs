/*
 * Lets any implementing type respond to a click through a parameterless OnClick.
 */
using UnityEngine;

public interface IClickEventHandler
{
    void OnClick();
}
