/*
 * Scrolls the feed vertically with inertia. During a drag, y follows the right camera's pointer,
 * clamped to the outer drag bounds. After release, Update decays the speed inside worldMinY to
 * worldMaxY. Beyond that range, Update replaces the speed with a spring-back speed scaled by how
 * deep into the overscroll band y sits. A refresh button fades by drag distance and spins twice on
 * release.
 */
using DG.Tweening;
using Fungus;
using NORVATEC.SpriteObject;
using UnityEngine;
using Zenject;

public class StageTwoPYQDraggable2D : Draggable2D {
	// Start is called before the first frame update
	void Start() {
		initLocalPos = transform.localPosition;
		initWorldPos = transform.position;
	}

	// Update is called once per frame
	void Update() {
		// Bounds and speeds are all in world units.
		var curWorldPosY = transform.position.y;
		if (dragged) {
			if (isDraggingStageTwo) {
				// While the pointer is held, speed is measured from the frame-to-frame change in
				// y, so a release carries that speed into the free motion.
				speedY = (curWorldPosY - lastWorldPosY) / timeMgr.deltaTime;
				lastWorldPosY = curWorldPosY;
			}
			else {
				if (curWorldPosY < worldMinY) {
					// Below worldMinY the speed points up, growing from 0 at worldMinY to
					// deadZoneMaxSpeed at worldDragMinY; halfway into that band gives half the
					// maximum.
					speedY = Mathf.InverseLerp(worldMinY, worldDragMinY, curWorldPosY) * deadZoneMaxSpeed;
				}
				else if (curWorldPosY > worldMaxY) {
					// The mirror case above worldMaxY: a downward speed that grows toward
					// worldDragMaxY.
					speedY = -Mathf.InverseLerp(worldMaxY, worldDragMaxY, curWorldPosY) * deadZoneMaxSpeed;
				}
				else {
					if (Mathf.Abs(speedY) < 0.01f) {
						speedY = 0;
					}
					else {
						var originalSign = Mathf.Sign(speedY);
						var acce = -originalSign * freeZoneAcce * timeMgr.deltaTime;
						var newSpeedY = speedY + acce;
						// A deceleration step that would flip the sign stops the feed instead. For
						// example, speed 0.5 with a step of -1 gives -0.5, so the speed becomes 0.
						speedY = Mathf.Sign(newSpeedY) == originalSign ? newSpeedY : 0f;
					}
				}

				// Integrates the speed into a clamped target and flags it for the position update.
				newPosition = GetNewPosition(curWorldPosY + speedY * timeMgr.deltaTime);
				updatePosition = true;
			}
		}
	}

	protected override void DoBeginDrag() {
		base.DoBeginDrag();
		isDraggingStageTwo = true;
	}

	protected override void DoDrag() {
		if (!dragEnabled) {
			return;
		}

		var (_, newEndLoc) = twoCameraControl.GetRightCameraMouseWorldPos();
		newPosition = GetNewPosition(newEndLoc.Change(z: 10f).y - delta.y);
		updatePosition = true;

		//拖动时，重制旋转按钮动画
		if (refreshBtnSeq != null) {
			refreshBtnSeq.Kill();
			refreshBtnSeq = null;
		}

		//是否显示旋转按钮，为了节省性能指针
		var willRefreshBtnShow = (newPosition.y - initWorldPos.y) > 0.2f;
		if (willRefreshBtnShow && refreshBtnIsShowing) {
			refreshBtnIsShowing = false;
			refreshBtnSO.DOAlpha(0f, .5f);
		}
		else if (!willRefreshBtnShow && !refreshBtnIsShowing) {
			refreshBtnIsShowing = true;
			refreshBtnSO.DOAlpha(1f, .5f);
		}

		// firstStartDrag fires only on the first DoDrag; dragged also gates the inertia in Update.
		if (!dragged) {
			dragged = true;
			firstStartDrag?.Invoke();
		}
	}

	private Vector3 GetNewPosition(float y) {
		// Clamps to the outer drag bounds; the inner bounds only steer the spring-back in Update.
		y = Mathf.Clamp(y, worldDragMinY, worldDragMaxY);
		return StageTwoAppDraggable2D.StageTwoYToVector3(y, transform.position.z, initWorldPos);
	}

	protected override void DoEndDrag() {
		base.DoEndDrag();
		if (!isMoved) {
			soundMgr.PlaySfx("scene2_menu_refresh");
		}

		isDraggingStageTwo = false;

		if (refreshBtnIsShowing) {
			refreshBtnSO.transform.rotation = Quaternion.Euler(0, 0, 0);
			if (refreshBtnSeq != null) {
				refreshBtnSeq.Kill();
			}

			// Spins the button two full turns in one second, fades it out, then clears the handle
			// so a later drag doesn't kill a finished sequence.
			refreshBtnSeq = DOTween.Sequence()
				.SetId(this)
				.Append(refreshBtnSO.transform
					.DORotate(new Vector3(0, 0, -360 * 2), 1, RotateMode.Fast))
				.Append(refreshBtnSO.DOAlpha(0f, .5f))
				.AppendCallback(() => refreshBtnSeq = null);
			refreshBtnIsShowing = false;
		}
	}

	public SpriteObject refreshBtnSO;
	public Transform targetPos;
	private Vector3 initLocalPos;
	private Vector3 initWorldPos;
	public float deadZoneAcce;
	public float deadZoneMaxSpeed;
	public float freeZoneAcce;
	public float worldMinY;
	public float worldMaxY;
	public float worldDragMinY;
	public float worldDragMaxY;
	private bool isMoved;
	private bool dragged;
	private bool refreshBtnIsShowing;
	private float lastWorldPosY;
	private bool isDraggingStageTwo = false;
	private float speedY;
	[Inject] private SoundMgr soundMgr;
	[Inject] private TimeMgr timeMgr;
	[Inject] private TwoCameraControl twoCameraControl;
	[Inject(Id = "右摄像机")] private LazyInject<Camera> rightCamera;
	public System.Action firstStartDrag;
	private Sequence refreshBtnSeq;
}
