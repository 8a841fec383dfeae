/*
 * Runs a TV-and-window puzzle. Each TV click plays a switching effect, moves to the next channel
 * that still has unclicked room comments, and cracks the window one step further. Every channel
 * group has one comment moving behind the window and several in the room. Only the current
 * channel's room comments are clickable, opaque and shaken. After the window breaks, window
 * comments run to their end and hand over to the room comments. Clicking every room comment turns
 * the TV off and fires CompleteStream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;

public class S2NewsCommentsController : MonoBehaviour
{
	public float commentShakeStrength;
	public int commentVibrateStrength;
	public float duration;
	public Animator tvSignalAnimator;
	public ClickableCollider2D tvClickable;
	public SpriteRenderer tvSR;
	public Sprite switchChannelSprite;
	public SpriteRenderer windowSpriteR;
	public GameObject maskGO;
	public Transform moveInitPosInRoom;
	public Transform moveTargetPosInRoom;
	public List<Group> channelList;
	public List<Sprite> windowSpriteList;
	[Zenject.Inject]
	SoundMgr soundMgr;


	/// <summary>
	/// Starts at 1 and reaches 5 after four TV clicks. Progress minus 2 picks the sprite and sound
	/// (indices 0 to 3), and the final frame uses index 4, so windowSpriteList needs five entries.
	/// </summary>
	int windowBrokenProgress = 1;
	ReactiveProperty<int> curChannel = new ReactiveProperty<int>(0);
	int channelNum;
	Subject<Unit> completeStream = new Subject<Unit>();
	public IObservable<Unit> CompleteStream => completeStream;

	List<string> brokenGlassSfx = new List<string> {
		"scene7_windows_touch",
		"scene6_aquarium_broken01",
		"scene6_aquarium_broken02",
		"scene6_aquarium_broken03"
	};


	[System.Serializable]
	public class Group
	{
		public Sprite TVContentSprite;
		public S2CommentsMoveComp moveCompInWindow;
		public List<S2CommentsMoveComp> moveCompsInRoom;
	}

	/// <summary>
	/// One flag per channel, true while that channel still has an active room comment; channel
	/// switching skips false entries.
	/// </summary>
	List<bool> validChannelList = new List<bool>();

	void Awake()
	{
		channelNum = channelList.Count;
		//初始化所有频道有效
		for (int i = 0; i < channelNum; i++)
		{
			validChannelList.Add(true);
		}
	}


	// Start is called before the first frame update
	void Start()
	{
		maskGO.SetActive(false);
		// ReactiveProperty pushes its current value on subscribe, so channel 0 is highlighted
		// right away.
		curChannel.Subscribe(value =>
		{
			for (int i = 0; i < channelList.Count; i++)
			{
				var group = channelList[i];
				var isOn = i == value;
				for (int j = 0; j < group.moveCompsInRoom.Count; j++)
				{
					var moveComp = group.moveCompsInRoom[j];
					moveComp.GetComponent<ClickableCollider2D>().SetEnabled(isOn);
					var sr = moveComp.GetComponent<SpriteRenderer>();
					sr.DOFade(isOn ? 1 : 0.5f, 0.5f);
					// This draws the current channel's comments above the faded ones.
					sr.sortingOrder = isOn ? 11 : 10;
					if (isOn)
					{
						DOTween.Sequence().Append(
						moveComp.transform.DOShakeRotation(duration, new Vector3(0, 0, commentShakeStrength), commentVibrateStrength)
						).Append(moveComp.transform.DORotate(Vector3.zero, 0.1f));
					}

				}
			}

		});
		channelList.ForEach(group =>
		{
			group.moveCompInWindow.enabled = false;
			group.moveCompsInRoom.ForEach(comp =>
			{
				comp.enabled = false;
				var clickable = comp.GetComponent<ClickableCollider2D>();
				clickable.ClickStream.Subscribe(data =>
				{
					//标记已经点过的评论框
					clickable.gameObject.SetActive(false);
					bool isComplete = true;
					for (int i = 0; i < channelList.Count; i++)
					{
						var gp = channelList[i];
						// All is true on an empty list, so a group with no room comments counts as
						// cleared.
						bool hasClicked = gp.moveCompsInRoom.All(roomComp => !roomComp.gameObject.activeSelf);
						if (!hasClicked)
						{
							isComplete = false;
						}
						validChannelList[i] = !hasClicked;
					}
					//检测完成
					if (isComplete)
					{
						completeStream?.OnNext(Unit.Default);
						tvSR.enabled = false;
						soundMgr.PlaySfx("sfx_television_switch_off", 0.45f);
					}
				});
			});
		});
		// Only channel 0's window comment moves before the first TV click; later clicks enable the
		// new channel's one.
		channelList[0].moveCompInWindow.enabled = true;
		tvClickable.ClickStream.Subscribe(data =>
		{
			soundMgr.PlaySfx("sfx_tv_switch_button1", 0.6f);
			soundMgr.PlaySfx("sfx_tv_white_noise", 0.4f);
			tvClickable.SetEnabled(false);
			tvSR.sprite = switchChannelSprite;
			tvSignalAnimator.SetTrigger("StartPlay");
			var seq = DOTween.Sequence();
			seq.AppendInterval(0.25f);
			seq.AppendCallback(() => {
				//所有频道无效的时候，直接关掉电视
				if (validChannelList.All(valid => !valid))
				{
					tvSR.enabled = false;
				}
				else
				{
					// Steps forward with wraparound, skipping cleared channels. With three
					// channels, channel 1 cleared and current 0, the loop tests 1 and then lands
					// on 2. The All check above means some channel is still valid.
					int i = curChannel.Value;
					do
					{
						i = (i + 1) % channelNum;
					} while (!validChannelList[i]);
					curChannel.Value = i;
					var group = channelList[curChannel.Value];
					tvSR.sprite = group.TVContentSprite;
				}
				soundMgr.StopSfx("sfx_tv_white_noise", 0);
				tvClickable.SetEnabled(true);
				// Window damage advances only on the first four clicks; after that, clicks only
				// switch channels.
				if (windowBrokenProgress < 5)
				{
					windowBrokenProgress++;
					windowSpriteR.sprite = windowSpriteList[windowBrokenProgress - 2];
					soundMgr.PlaySfx(brokenGlassSfx[windowBrokenProgress - 2], 0.8f);
					channelList[curChannel.Value].moveCompInWindow.enabled = true;
					if (windowBrokenProgress == 5)
					{
						var sequence = DOTween.Sequence();
						sequence.AppendInterval(0.4f);
						sequence.AppendCallback(() =>
						{
							windowSpriteR.sprite = windowSpriteList[windowBrokenProgress-1];
						});
						sequence.AppendInterval(0.3f);
						sequence.AppendCallback(() => {

							windowSpriteR.enabled = false;
							maskGO.SetActive(true);
							foreach (var group in channelList)
							{
								// Window comments whose local x is above -0.05 are put back at
								// their start before the longer run.
								if (group.moveCompInWindow.transform.localPosition.x > -0.05f)
								{
									group.moveCompInWindow.SetToInit();
								}

								//设置窗户中的moveComp的移动距离
								group.moveCompInWindow.SetNewMoveLength(10);

								//设置窗户中moveComp到达终点时执行进入房间的行为
								group.moveCompInWindow.ReachTargetBeforeInitStream.Subscribe(unit =>
								{
									//禁用窗户里的moveComp组件
									group.moveCompInWindow.enabled = false;
									//设置所有进入房间的moveComp为可移动

									group.moveCompsInRoom.ForEach(comp =>
									{
										//启用所有房内的moveComp组件
										comp.enabled = true;
									});
								});

								//设置所有进入房间的moveComp，进入房间中moveComp的移动起始点
								group.moveCompsInRoom.ForEach(comp =>
								{
									// First() limits this to the first arrival. The comment's
									// start takes moveInitPosInRoom's x, and its run becomes the
									// gap to moveTargetPosInRoom, so later loops cross the room.
									// SetNewInit must come first, because only SetNewMoveLength
									// recomputes the target.
									comp.ReachTargetBeforeInitStream.First().Subscribe(unit =>
									{
										comp.SetNewInit(comp.transform.position.Change(x: moveInitPosInRoom.position.x));
										comp.SetNewMoveLength(moveTargetPosInRoom.position.x-moveInitPosInRoom.position.x);
									});
								});
							}
						});
					}
				}

			});

		});

	}
}
