/*
 * Runs a stage with clickable sheep containers and clearable items. Each sheep click swells the
 * sheep one stage and later shrinks it back; a click past the last stage bursts it and scatters
 * its contents. Item listeners are added on enable and removed on disable. When every item is
 * inactive, the last items become clickable. When those are inactive too, the eye item is enabled,
 * and clicking it hides the tips HUD, triggers a script event and invokes onComplete. Sheep
 * collisions with objects whose names contain "边框" play a random bounce sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Fungus;
using UniRx;
using NORVATEC.SpriteObject;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class StageThreeGameController : BaseStageController
{
    public float sheepBoomInterval;
    public float forceMultiplier;
    public float sheepClickWaitDuration;
    public CollisionStream sheepCollisionStream;
    public List<Container> containerList;
    public List<ClickableCollider2D> items, lastItems;
    public SpriteObject lastItemSpriteObj;
    public ClickableCollider2D eyeItem;
    public Animator rotationAnimator;
    public int animIdleSec;
    public List<int> rotationSprites;
    public List<string> rotationSpriteList;
    /// <summary>
    /// Latches the first time more than half of the items are inactive.
    /// </summary>
    bool fiftyPercentCalled;
    /// <summary>
    /// Names are cycled by OnRotationHappened, which takes the head and puts it back at the tail.
    /// </summary>
    Queue<string> leftScreenStringQueue;
    /// <summary>
    /// Once set, rotations stop changing the left-screen sprite.
    /// </summary>
    bool isEyeTheOnlyOne;
    readonly List<string> sfxList = new List<string>()
    {
        "scene3_sheep_bounce01",
        "scene3_sheep_bounce02",
        "scene3_sheep_bounce03",
    };
    
    [Inject] HUDMgr hudMgr;
    [Inject] LeftScreenController leftScreenCtrler;
    [Inject] ScriptMgr scriptMgr;
    [Inject] SoundMgr soundMgr;

    void OnEnable()
    {
        foreach (var item in items)
        {
            if (item != null)
            {
                item.unityEvent.AddListener(PhyEvt_OnItemClicked);    
            }
        }
        
        foreach (var container in containerList)
        {
            // Burst debris roots start hidden; a burst shows its own root and moves it to the
            // sheep.
            container.disappearGORootTrans.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        foreach (var item in items)
        {
            if (item != null)
            {
                item.unityEvent.RemoveAllListeners();    
            }
        }
        
        // Stops background music started with this controller as its token, such as the music
        // started by the first container's burst.
        soundMgr.StopBgmsByToken(this);
    }

    void Start()
    {
        // The queue holds its own copy of the names, so cycling leaves rotationSpriteList
        // unchanged.
        leftScreenStringQueue = new Queue<string>(rotationSpriteList);

        sheepCollisionStream.CollisionEnterStream.Subscribe(collision =>
        {
            if (!collision.gameObject.name.Contains("边框"))
            {
                return;
            }

            soundMgr.PlaySfxRandom("StageThree", sfxList);
        });

        for (int i = 0; i < containerList.Count; i++)
        {
            // A for-loop variable is shared by all closures, so each container's callbacks need
            // this per-iteration copy.
            var index = i;
            var container = containerList[i];
            container.endSR.gameObject.SetActive(false);
            container.boomIndex = 0;
            SetBoomSheepActive(container);
            container.clickable2d.PointerDownStream.Subscribe(data =>
            {
                // Each click advances one stage; once the index passes the last boom object the
                // sheep bursts instead of changing stage; a burst sheep takes no more clicks.
                if (container.boomIndex > container.boomGOList.Count - 1)
                {
                    return;
                }
                container.boomIndex++;

                // With three boom objects, clicks take boomIndex from 0 to 1 to 2, and the third
                // click makes it 3, which bursts the sheep.
                if (container.boomIndex > container.boomGOList.Count - 1)
                {
                    container.endSR.gameObject.SetActive(true);
                    // The sheep body is stopped and made kinematic so it stays still while the
                    // burst sprites play.
                    container.boomRigid.bodyType = RigidbodyType2D.Kinematic;
                    container.boomRigid.velocity = Vector3.zero;
                    container.boomRigid.angularVelocity = 0f;
                    Sequence seq = DOTween.Sequence();
                    // After one interval the burst sound plays, the first burst sprite shows and
                    // the contents are pushed out. Each burst sprite, the first again included,
                    // then shows one interval apart, and one interval later the container is
                    // hidden. With an interval of 0.1 s and three sprites, the container
                    // disappears at 0.5 s.
                    seq.AppendInterval(sheepBoomInterval).AppendCallback(() =>
                    {
                        soundMgr.PlaySfx(container.boomSfx);
                        container.endSR.sprite = container.endBoomSpriteList[0];
                        container.disappearGORootTrans.gameObject.SetActive(true);
                        container.disappearGORootTrans.position = container.endSR.transform.position;
                        container.disappearGORootTrans.rotation = container.endSR.transform.rotation;
                        foreach (var item in container.containedGOList)
                        {
                            var containedRigid = item.GetComponent<Rigidbody2D>();
                            // The direction is not normalized, so pieces farther from the burst
                            // centre get a larger impulse.
                            var direction = containedRigid.transform.position - container.disappearGORootTrans.position;
                            containedRigid.AddForce(direction * forceMultiplier, ForceMode2D.Impulse);
                        }
                    });
                    
                    foreach (var sprite in container.endBoomSpriteList)
                    {
                        seq.AppendInterval(sheepBoomInterval).AppendCallback(() =>
                        {
                            container.endSR.sprite = sprite;
                        });                        
                    }
                    seq.AppendInterval(sheepBoomInterval).AppendCallback(() =>
                    {
                        container.go.SetActive(false);
                        // Only the first container in the list starts the music when it bursts.
                        if (index == 0)
                        {
                            soundMgr.PlayBgm("第3幕_翻滚关卡0715", 0.8f, true, token: this);    
                        }
                    });
                    turnBackSeq?.Kill();
                    turnBackSeq = null;
                }
                else
                {
                    // clickSfxList is indexed by the new boomIndex, so it needs at least as many
                    // entries as boomGOList.
                    soundMgr.PlaySfx(container.clickSfxList[container.boomIndex]);
                    turnBackSeq?.Kill();
                    // If no click comes within sheepClickWaitDuration, the sheep drops one stage,
                    // then one more every sheepBoomInterval until it reaches 0. From boomIndex 3
                    // it goes to 2 after the wait, then to 1 and 0.
                    turnBackSeq = DOTween.Sequence().SetId(this).AppendInterval(sheepClickWaitDuration).AppendCallback(() =>
                    {
                        container.boomIndex--;
                        SetBoomSheepActive(container);    
                    });
                    
                    for (var boomStep = container.boomIndex - 1; boomStep > 0; boomStep--)
                    {
                        turnBackSeq.AppendInterval(sheepBoomInterval).AppendCallback(() =>
                        {
                            container.boomIndex--;
                            SetBoomSheepActive(container);    
                        });
                    }

                    // The kill callback also runs when the sequence finishes and is auto-killed,
                    // so the field is cleared either way.
                    turnBackSeq.OnKill(() =>
                    {
                        turnBackSeq = null;
                    });
                }
                // After a burst the index is past the list, so every boom object is hidden.
                SetBoomSheepActive(container);
            });
        }
    }
    
    /// <summary>
    /// One shrink-back sequence is shared by all containers, so a click or burst on any sheep kills
    /// the one pending for another.
    /// </summary>
    Sequence turnBackSeq;

    public override void ScriptEvt_OnShowCurtainFinished(StringObjectDictionary strObjDict)
    {
        base.ScriptEvt_OnShowCurtainFinished(strObjDict);
    }

    private void SetBoomSheepActive(Container container)
    {
        // Only the object at boomIndex is active, or none when the index is out of range.
        for (int i = 0; i < container.boomGOList.Count; i++)
        {
            container.boomGOList[i].SetActive(i == container.boomIndex);
        }
    }

    public void ScriptEvt_StartRotation()
    {
        StartCoroutine(StartRotation());
    }

    public IEnumerator StartRotation()
    {
        // The pose is set at once; the rotation trigger fires animIdleSec seconds later.
        leftScreenCtrler.Set("11_趴着抱头");
        yield return new WaitForSeconds(animIdleSec);
        rotationAnimator.SetTrigger("Rotate");
    }

    void PhyEvt_OnItemClicked()
    {
        // An item counts as cleared when it is inactive in the hierarchy; null entries are
        // skipped.
        var itemClickedLen = 0;
        var allCleared = true;
        foreach (var item in items)
        {
            if (item == null)
            {
                continue;
            }

            if (item.gameObject.activeInHierarchy)
            {
                allCleared = false;
            }
            else
            {
                itemClickedLen++;
            }
        }

        if (!fiftyPercentCalled)
        {
            var sumCount = items.Count;
            // The ratio divides by the full list count, nulls included: with 10 entries, 6 cleared
            // items give 0.6 and set the flag.
            if ((float)itemClickedLen / (float)sumCount > 0.5f)
            {
                fiftyPercentCalled = true;
            }
        }

        if (allCleared)
        {
            // Last items are enabled and start listening for clicks 0.5 s after the final item is
            // cleared.
            DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
            {
                foreach (var item in lastItems)
                {
                    if (item != null)
                    {
                        item.enabled = true;
                        item.unityEvent.AddListener(PhyEvt_OnLastItemClicked);        
                    }
                }
            });
        }
    }

    void PhyEvt_OnLastItemClicked()
    {
        // True when every non-null last item is inactive, and also for a list of only nulls.
        var allFalse = true;
        foreach (var item in lastItems)
        {
            if (item == null)
            {
                continue;
            }
            if (item.gameObject.activeInHierarchy)
            {
                allFalse = false;
            }
        }

        if (allFalse)
        {
            // The eye's sprite fades in over 0.3 s and its click listener is added.
            leftScreenCtrler.Set("LeftScreenFade", "2_正面轻微皱眉");
            isEyeTheOnlyOne = true;
            lastItemSpriteObj.DOAlpha(1, 0.3f);
            eyeItem.enabled = true;
            eyeItem.unityEvent.AddListener(PhyEvt_OnEyeItemClicked);
        }
    }
        
    void PhyEvt_OnEyeItemClicked()
    {
        hudMgr.Deactivate(HUDName.TIPS);
        // onComplete runs only when the script event calls back, after the stage music is stopped.
        scriptMgr.TriggerEvent("StageThreeGamePlayAllCleared", () =>
        {
            soundMgr.StopBgm("第3幕_翻滚关卡0715", 1f);
            onComplete?.Invoke();
        });
    }

    void OnRotationHappened()
    {
        if (isEyeTheOnlyOne)
        {
            return;
        }
        var spriteName = leftScreenStringQueue.Dequeue();
        leftScreenStringQueue.Enqueue(spriteName);
        leftScreenCtrler.Set("LeftScreenFade", spriteName);
    }

    [Serializable]
    public class Container
    {
        public ClickableCollider2D clickable2d;
        public GameObject go;
        public SpriteRenderer endSR;
        public Rigidbody2D boomRigid;
        public string boomSfx;
        public Transform disappearGORootTrans;
        public List<GameObject> boomGOList;
        public List<Sprite> endBoomSpriteList;
        public List<GameObject> containedGOList;
        public List<string> clickSfxList;
        /// <summary>
        /// A runtime-only stage counter that is not serialized with the container; a value past the
        /// last boom index marks a burst sheep.
        /// </summary>
        [NonSerialized]
        public int boomIndex;
    }


}
