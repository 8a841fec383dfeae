/*
 * Lets the player drag an app upward along a fixed slanted line, reading the mouse through the
 * right-side camera. Once the app passes targetPosY, dragging stops and onAppMovedOut is raised.
 */
using System;
using UnityEngine;
using Fungus;
using Zenject;

public class StageTwoAppDraggable2D : Draggable2D
{
	public float targetPosY;
	Vector3 initWorldPos;
	public Action onAppMovedOut;
	[Zenject.Inject]
	TwoCameraControl twoCameraControl;
	[Inject(Id = "右摄像机")]
	LazyInject<Camera> rightCamera;

	// Start is called before the first frame update
	void Start()
	{
		initWorldPos = transform.position;
	}

	protected override void DoDrag()
	{
		if (!dragEnabled) return;
		(bool, Vector3) mouseWorldPos = twoCameraControl.GetRightCameraMouseWorldPos();
		newPosition = GetNewPosition((mouseWorldPos.Item2 - delta).Change(z: 10).y);
		updatePosition = true;
		if (newPosition.y > targetPosY)
		{
			dragEnabled = false;
			enabled = false;
			onAppMovedOut?.Invoke();
		}
	}

	Vector3 GetNewPosition(float y)
	{
		return StageTwoYToVector3(y, transform.position.z, initWorldPos);
	}

	public static Vector3 StageTwoYToVector3(float y, float z, Vector3 _initWorldPos)
	{
		// X follows Y along a fixed slope from the start position: moving 2 units above the start
		// shifts X by about 0.305.
		var newX = (y - _initWorldPos.y) * (0.1523066f) + _initWorldPos.x;

		return new Vector3(newX, y, z);
	}

}
