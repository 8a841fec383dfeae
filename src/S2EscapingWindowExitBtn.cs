/*
 * Makes a button dodge the pointer: each hover moves it to the next position in positionList. Once
 * the list is used up, the button stays where it is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class S2EscapingWindowExitBtn
    : MonoBehaviour, IPointerEnterHandler {
    public void OnPointerEnter(PointerEventData eventData) {
        if (curIndex < positionList.Count) {
            transform.localPosition = positionList[curIndex];
            curIndex += 1;
        }
    }

    public List<Vector3> positionList;

    // Start is called before the first frame update
    void Start() {
        curIndex = 0;
    }

    private int curIndex;
}
