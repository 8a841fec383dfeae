/*
 * Loops an object upward. It waits for delay at the start position, moves moveLength up at speed
 * units per second, then snaps back and repeats. Update starts MoveUpFunc every frame until the
 * target is reached, and each run moves one step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageTwoYellowFrontTweener : MonoBehaviour {
    public float speed;
    public float moveLength;
    public float delay;
    public Transform init;

    private Vector3 initPos;
    private Vector3 targetPos;
    private bool isInitPos;

    // Start is called before the first frame update
    void Start() {
        initPos = transform.position;
        targetPos = initPos + new Vector3(0, moveLength, 0);
        isInitPos = true;
    }

    // Update is called once per frame
    void Update() {
        // Exact equality works because MoveTowards lands exactly on the target once the remaining
        // distance fits within one step.
        if (transform.position == targetPos) {
            transform.position = initPos;
            isInitPos = true;
        }
        else {
            StartCoroutine(MoveUpFunc());
        }
    }

    IEnumerator MoveUpFunc() {
        if (isInitPos) {
            yield return new WaitForSeconds(delay);
        }

        isInitPos = false;
        transform.position = Vector3.MoveTowards(transform.position, targetPos,
            Time.deltaTime * speed);
    }
}
