/*
 * Loops its object along world X from a start point to a point moveLength further on, at speed
 * units per second. Each time it reaches the target it snaps back to the start and raises
 * ReachTargetBeforeInitStream.
 */
using System;
using UniRx;
using UnityEngine;


public class S2CommentsMoveComp : MonoBehaviour
{
	public float speed;
	public float moveLength;
	Subject<Unit> reachTargetBeforeInitStream = new Subject<Unit>();
	public IObservable<Unit> ReachTargetBeforeInitStream => reachTargetBeforeInitStream;
	Vector3 initPos;
	Vector3 targetPos;

	// Start is called before the first frame update
	void Start()
	{
		initPos = transform.position;
		SetTargetPos();
	}

	void SetTargetPos()
	{
		targetPos = initPos + new Vector3(moveLength, 0, 0);
	}

	// Update is called once per frame
	void Update()
	{
		// Exact equality is reliable here because MoveTowards lands exactly on the target once the
		// remaining distance fits in one step.
		if (transform.position == targetPos)
		{
			reachTargetBeforeInitStream?.OnNext(Unit.Default);
			transform.position = initPos;
			return;
		}
		transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
	}

	public void SetNewMoveLength(float newMoveLength)
	{
		this.moveLength = newMoveLength;
		SetTargetPos();
	}

	public void SetNewInit(Vector3 _initPos)
	{
		// Only the start point changes here; the target keeps its old value until SetNewMoveLength
		// recomputes it from the new start.
		initPos = _initPos;
	}

	public void SetToInit()
	{
		transform.position = initPos;
	}
}
