/*
 * Lets the player drag a crystal orb onto fortune-telling customers and dreaming sheep, and fills
 * the target's meter faster the deeper the orb sits in its zones. Trigger enter and exit events
 * keep zoneList as a stack of zone names, and its last entry is the zone in effect. Each physics
 * step, OnTriggerStay2D uses that zone to advance the target's timer, pick the orb's looping Spine
 * animation and particle rate, and refresh the meter, then CheckIfFortuneTellingIsDone pays out or
 * puts the sheep to sleep once the meter is full. Entering a target starts a one-second Count
 * tick, which after two ticks outside T1 fades in child 2, rotated ±90° depending on whether T1
 * lies below the orb. Releasing the orb tweens it back to its start position, and
 * isReturningToOrgPos blocks zone and target entries and timer progress during that return.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using Spine.Unity;

public class CrystalOrb : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler, IBeginDragHandler
{
    /// <summary>
    /// Rest position the orb tweens back to on release; Start overwrites any Inspector value with
    /// the position at startup.
    /// </summary>
    [SerializeField] Vector3 originalPos;
    /// <summary>
    /// True from pointer-up until the return tween completes or a new drag begins; while set, zone
    /// and target entries are ignored and no timer advances.
    /// </summary>
    bool isReturningToOrgPos = false;
    public bool isBeingHeld = false;
    /// <summary>
    /// Stack of zone names the orb is inside, in order of entry, with the last element treated as
    /// the active zone: entering T3, then T2, then T1 gives [T3, T2, T1], and leaving T1 removes
    /// that entry so T2 is active again.
    /// </summary>
    public List<string> zoneList;
    /// <summary>
    /// Count ticks spent on the current target while the active zone is not T1; reset to 0 on
    /// leaving the target, and the T2/T3 branches of OnTriggerStay2D re-aim child 2 only once it
    /// reaches 2.
    /// </summary>
    public int counter = 0;
    /// <summary>
    /// Set once child 2 has been faded in for this visit, so Count shows it only once; cleared on
    /// leaving the target.
    /// </summary>
    public bool isVisible = false;
    /// <summary>
    /// Which kind of target the orb is over; Count uses these to choose which tagged zone set it
    /// searches for T1.
    /// </summary>
    public bool isOnFortuneTellingCustomer = false;
    public bool isOnSleepingSheep = false;

    /// <summary>
    /// Invoked every second while over a target. With zero delay the first call is immediate, so
    /// counter reaches 1 at entry and 2 one second later, provided the active zone was not T1 on
    /// either call.
    /// </summary>
    public void Count()
    {
        // Ticks spent in T1 are not counted, since child 2 is faded out there.
        if (zoneList[zoneList.Count - 1] != "T1")
        {
            counter++;

            // Fires only on the tick where counter becomes exactly 2; isVisible keeps it from
            // firing again before the orb leaves the target.
            if (counter == 2 && isVisible == false)
            {
                // Name of the animation on track 0; OnTriggerStay2D sets lvl-3 while in T1, so
                // nothing is shown while that animation plays.
                var animationState = transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState;
                var currentTrackEntry = animationState.GetCurrent(0);
                var animationName = currentTrackEntry.Animation.Name;

                if (animationName != "lvl-3")
                {
                    isVisible = true;

                    if (isOnFortuneTellingCustomer)
                    {
                        // Looks up the object named T1 among FortuneOrbZone-tagged objects and
                        // turns child 2 to +90° about z when T1 is below the orb, or -90° when it
                        // is level or above.
                        if (GameObject.FindGameObjectsWithTag("FortuneOrbZone").Where(zone => zone.name == "T1").FirstOrDefault().transform.position.y < transform.position.y)
                        {
                            transform.GetChild(2).rotation = Quaternion.Euler(0, 0, 90);
                        }
                        else
                        {
                            transform.GetChild(2).rotation = Quaternion.Euler(0, 0, -90);
                        }

                        // Fades child 2's CanvasGroup to 0.35 alpha over 0.25 s.
                        LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0.35f, 0.25f);
                    }
                    else if (isOnSleepingSheep)
                    {
                        // Same rotation choice, measured against the T1 among SheepOrbZone-tagged
                        // objects.
                        if (GameObject.FindGameObjectsWithTag("SheepOrbZone").Where(zone => zone.name == "T1").FirstOrDefault().transform.position.y < transform.position.y)
                        {
                            transform.GetChild(2).rotation = Quaternion.Euler(0, 0, 90);
                        }
                        else
                        {
                            transform.GetChild(2).rotation = Quaternion.Euler(0, 0, -90);
                        }

                        LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0.35f, 0.25f);
                    }
                }
            }                      
        }
    }

    void Start()
    {
        // Captures the position before any drag so OnPointerUp has a place to return to.
        originalPos = transform.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Dragging does nothing while build mode is on.
        if (!GameManager.Instance.isBuildModeOn)
        {
            // The pointer delta is in screen pixels, so the position goes to screen space, is
            // shifted by the delta and converted back; the z from WorldToScreenPoint keeps the
            // same depth, so the orb stays under the pointer.
            Vector3 previousPos = Camera.main.WorldToScreenPoint(transform.position);
            previousPos.x += eventData.delta.x;
            previousPos.y += eventData.delta.y;
            transform.position = Camera.main.ScreenToWorldPoint(previousPos);
            // Moving under Shop as the last sibling draws the orb after the shop's other children
            // while held; this runs on every drag event.
            transform.SetParent(GameObject.Find("Shop").transform);
            transform.SetAsLastSibling();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Held state is cleared unconditionally, even when build mode blocked the drag.
        isBeingHeld = false;
        GameManager.Instance.hasItemInHand = false;
        isReturningToOrgPos = true;

        // Tweens back to originalPos over 0.25 s; only on completion is isReturningToOrgPos
        // cleared and the orb put under CRYSTALORB as its first child. OnBeginDrag cancels this
        // tween, so the callback never runs if a drag starts mid-return.
        LeanTween.move(gameObject, originalPos, .25f).setOnComplete(() =>
        {
            isReturningToOrgPos = false;
            transform.SetParent(GameObject.Find("CRYSTALORB").transform);
            transform.SetSiblingIndex(0);
        });
    }

    /// <summary>
    /// Called for each overlapping trigger, but only a collider whose name equals the active (last)
    /// zone does work, so overlapping zones do not add their rates together. The zone's parent is
    /// the customer or sheep whose timer and meter are used.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        // Nothing happens while the orb is outside every zone.
        if (zoneList.Count != 0) {
            if (other.name == zoneList[zoneList.Count - 1])
            {
                if (other.transform.parent.CompareTag("FortuneTellingCustomer"))
                {
                    if (isReturningToOrgPos == false)
                    {
                        // Progress runs only while the timer is below the duration; the frame that
                        // pushes it past fills the meter to 1 and triggers completion, and later
                        // frames skip this block, so completion runs once.
                        if (other.transform.parent.GetComponent<FortuneCustomer>().fortuneTellingTimer < other.transform.parent.GetComponent<FortuneCustomer>().fortuneTellingDuration)
                        {
                            // Rate by zone: T1 adds the full frame time, T2 0.55 of it and T3
                            // 0.33. For a duration of 3 that is 3 s in T1, about 5.5 s in T2 and
                            // about 9.1 s in T3.
                            if (zoneList[zoneList.Count - 1] == "T1")
                            {
                                other.transform.parent.GetComponent<FortuneCustomer>().fortuneTellingTimer += Time.deltaTime;
                                
                                // The looping animation is set only when it differs, so it is not
                                // restarted every frame; in T1 child 2 is also faded out.
                                var animationState = transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState;
                                var currentTrackEntry = animationState.GetCurrent(0);
                                var animationName = currentTrackEntry.Animation.Name;

                                if (animationName != "lvl-3")
                                {
                                    transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "lvl-3", true);
                                    LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0f, .25f);
                                }


                                // Emission rate goes 6, 4 and 2 per second for T1, T2 and T3.
                                transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().emissionRate = 6f;
                            }
                            else if (zoneList[zoneList.Count - 1] == "T2")
                            {
                                other.transform.parent.GetComponent<FortuneCustomer>().fortuneTellingTimer += Time.deltaTime * .55f;

                                var animationState = transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState;
                                var currentTrackEntry = animationState.GetCurrent(0);
                                var animationName = currentTrackEntry.Animation.Name;

                                if (animationName != "lvl-2")
                                {
                                    transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "lvl-2", true);

                                    // Once counter has reached 2, a switch to this zone fades
                                    // child 2 out, recomputes its ±90° rotation against the
                                    // FortuneOrbZone T1, and fades it back in to 0.35.
                                    if (counter >= 2 && transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name != "lvl-3")
                                    {
                                        LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0f, .25f).setOnComplete(() =>
                                        {
                                            if (GameObject.FindGameObjectsWithTag("FortuneOrbZone").Where(zone => zone.name == "T1").FirstOrDefault().transform.position.y < transform.position.y)
                                            {
                                                transform.GetChild(2).rotation = Quaternion.Euler(0, 0, 90);
                                            }
                                            else
                                            {
                                                transform.GetChild(2).rotation = Quaternion.Euler(0, 0, -90);
                                            }

                                            LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0.35f, 0.25f);
                                        });
                                    }
                                }

                                transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().emissionRate = 4f;
                            }
                            else if (zoneList[zoneList.Count - 1] == "T3")
                            {
                                other.transform.parent.GetComponent<FortuneCustomer>().fortuneTellingTimer += Time.deltaTime * .33f;

                                var animationState = transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState;
                                var currentTrackEntry = animationState.GetCurrent(0);
                                var animationName = currentTrackEntry.Animation.Name;

                                if (animationName != "lvl-1")
                                {
                                    transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "lvl-1", true);

                                    if (counter >= 2 && transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name != "lvl-3")
                                    {
                                        LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0f, .25f).setOnComplete(() =>
                                        {
                                            if (GameObject.FindGameObjectsWithTag("FortuneOrbZone").Where(zone => zone.name == "T1").FirstOrDefault().transform.position.y < transform.position.y)
                                            {
                                                transform.GetChild(2).rotation = Quaternion.Euler(0, 0, 90);
                                            }
                                            else
                                            {
                                                transform.GetChild(2).rotation = Quaternion.Euler(0, 0, -90);
                                            }

                                            LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0.35f, 0.25f);
                                        });
                                    }
                                }


                                transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().emissionRate = 2f;
                            }

                            // Fill is timer over duration clamped to 0–1, so overshoot on the last
                            // frame reads as exactly 1, which is the value
                            // CheckIfFortuneTellingIsDone compares against.
                            other.transform.parent.transform.Find("Order").Find("FortuneTellingMeterParent").Find("FortuneTellingMeter").GetComponent<Image>().fillAmount = Mathf.Clamp01(other.transform.parent.GetComponent<FortuneCustomer>().fortuneTellingTimer / other.transform.parent.GetComponent<FortuneCustomer>().fortuneTellingDuration);

                            CheckIfFortuneTellingIsDone(other);
                        }
                    }
                }

                // Same flow for a sleeping sheep, using SleepingGuy's dreamCastAwayTimer and
                // duration and the SheepOrbZone T1; this check is separate from the customer one,
                // not an else-if.
                if (other.transform.parent.CompareTag("DreamingSheep"))
                {
                    if (isReturningToOrgPos == false)
                    {
                        if (other.transform.parent.GetComponent<SleepingGuy>().dreamCastAwayTimer < other.transform.parent.GetComponent<SleepingGuy>().dreamCastAwayDuration)
                        {
                            if (zoneList[zoneList.Count - 1] == "T1")
                            {
                                other.transform.parent.GetComponent<SleepingGuy>().dreamCastAwayTimer += Time.deltaTime;

                                var animationState = transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState;
                                var currentTrackEntry = animationState.GetCurrent(0);
                                var animationName = currentTrackEntry.Animation.Name;

                                if (animationName != "lvl-3")
                                {
                                    transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "lvl-3", true);
                                    LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0f, .25f);
                                }

                                transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().emissionRate = 6f;
                            }
                            else if (zoneList[zoneList.Count - 1] == "T2")
                            {
                                // Sheep rates match the customer's: 0.55 of frame time in T2, 0.33
                                // in T3.
                                other.transform.parent.GetComponent<SleepingGuy>().dreamCastAwayTimer += Time.deltaTime * .55f;

                                var animationState = transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState;
                                var currentTrackEntry = animationState.GetCurrent(0);
                                var animationName = currentTrackEntry.Animation.Name;

                                if (animationName != "lvl-2")
                                {
                                    transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "lvl-2", true);

                                    if (counter >= 2 && transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name != "lvl-3")
                                    {
                                        LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0f, .25f).setOnComplete(() =>
                                        {
                                            if (GameObject.FindGameObjectsWithTag("SheepOrbZone").Where(zone => zone.name == "T1").FirstOrDefault().transform.position.y < transform.position.y)
                                            {
                                                transform.GetChild(2).rotation = Quaternion.Euler(0, 0, 90);
                                            }
                                            else
                                            {
                                                transform.GetChild(2).rotation = Quaternion.Euler(0, 0, -90);
                                            }

                                            LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0.35f, 0.25f);
                                        });
                                    }
                                }

                                transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().emissionRate = 4f;
                            }
                            else if (zoneList[zoneList.Count - 1] == "T3")
                            {
                                other.transform.parent.GetComponent<SleepingGuy>().dreamCastAwayTimer += Time.deltaTime * .33f;

                                var animationState = transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState;
                                var currentTrackEntry = animationState.GetCurrent(0);
                                var animationName = currentTrackEntry.Animation.Name;

                                if (animationName != "lvl-1")
                                {
                                    transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "lvl-1", true);

                                    if (counter >= 2 && transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name != "lvl-3")
                                    {
                                        LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0f, .25f).setOnComplete(() =>
                                        {
                                            if (GameObject.FindGameObjectsWithTag("SheepOrbZone").Where(zone => zone.name == "T1").FirstOrDefault().transform.position.y < transform.position.y)
                                            {
                                                transform.GetChild(2).rotation = Quaternion.Euler(0, 0, 90);
                                            }
                                            else
                                            {
                                                transform.GetChild(2).rotation = Quaternion.Euler(0, 0, -90);
                                            }

                                            LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0.35f, 0.25f);
                                        });
                                    }
                                }

                                transform.GetChild(1).gameObject.GetComponent<ParticleSystem>().emissionRate = 2f;
                            }

                            // The sheep's meter is reached by the same Order path as a customer's.
                            other.transform.parent.transform.Find("Order").Find("FortuneTellingMeterParent").Find("FortuneTellingMeter").GetComponent<Image>().fillAmount = Mathf.Clamp01(other.transform.parent.GetComponent<SleepingGuy>().dreamCastAwayTimer / other.transform.parent.GetComponent<SleepingGuy>().dreamCastAwayDuration);

                            CheckIfFortuneTellingIsDone(other);
                        }
                    }
                }
            }
        }    
    }

    /// <summary>
    /// Completion is read from the target's meter image rather than from its timer, so the meter
    /// must be updated before this call.
    /// </summary>
    void CheckIfFortuneTellingIsDone(Collider2D other)
    {
        if (other.transform.parent.Find("Order").Find("FortuneTellingMeterParent").Find("FortuneTellingMeter").GetComponent<Image>().fillAmount == 1)
        {
            if (other.transform.parent.CompareTag("FortuneTellingCustomer"))
            {
                other.transform.parent.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();

                // The int overload of Random.Range returns 0–99, giving 10 gold at 50% (0–49), 12
                // at 30% (50–79) and 13 at 20% (80–99).
                float rand = UnityEngine.Random.Range(0, 100);

                if (rand < 50)
                {
                    other.transform.parent.GetComponent<Customer>().LeaveGold(10);
                }
                else if (rand >= 50 && rand < 80)
                {
                    other.transform.parent.GetComponent<Customer>().LeaveGold(12);
                }
                else
                {
                    other.transform.parent.GetComponent<Customer>().LeaveGold(13);
                }

                // The achievement call repeats on every fortune from the 50th on, not only at 50.
                GameManager.Instance.numOfFortunesTold++;

                if(GameManager.Instance.numOfFortunesTold >= 50)
                {
                    SteamAchievementManager.Instance.Achieve("Achievement11");
                }
            }

            if (other.transform.parent.CompareTag("DreamingSheep"))
            {
                // Disables the sheep's collider and the collider of every SheepOrbZone-tagged
                // object in the scene, not only this sheep's zones.
                other.transform.parent.GetComponent<BoxCollider2D>().enabled = false;

                foreach (GameObject zone in GameObject.FindGameObjectsWithTag("SheepOrbZone"))
                {
                    zone.GetComponent<BoxCollider2D>().enabled = false;
                }

                // Only the sheep's Order child fades away; the sheep itself stays.
                other.transform.parent.Find("Order").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
                // SpawnZ starts on the sheep after 1 s and repeats every 1 or 2 s, since the int
                // overload of Random.Range excludes 3.
                other.transform.parent.GetComponent<SleepingGuy>().InvokeRepeating("SpawnZ", 1f, UnityEngine.Random.Range(1, 3));
            }
        }
    }

    /// <summary>
    /// Zone entries are ignored while returning, but exits are not, so the list can only shrink
    /// during the return tween.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("FortuneOrbZone") && isReturningToOrgPos == false)
        {
            if (other.name == "T1")
            {
                zoneList.Add("T1");
                // Reaching T1 fades child 2 out.
                LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0f, .25f);
            }
            else if (other.name == "T2")
            {
                zoneList.Add("T2");
            }
            else if (other.name == "T3")
            {
                zoneList.Add("T3");
            }
        }

        // Entering the target itself clears its didCrystalOrbLeave flag, shows children 0 and 1,
        // starts Count and plays the shared MagicOrbLoop audio source.
        if (other.CompareTag("FortuneTellingCustomer"))
        {
            if (isReturningToOrgPos == false)
            {
                other.transform.GetComponent<FortuneCustomer>().didCrystalOrbLeave = false;
                isOnFortuneTellingCustomer = true;

                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(1).gameObject.SetActive(true);
                // Count runs at once and then every second until CancelInvoke on exit.
                InvokeRepeating("Count", 0f, 1f);

                GameObject.Find("Audio").transform.Find("MagicOrbLoop").GetComponent<AudioSource>().Play();
            }
        }

        if (other.CompareTag("SheepOrbZone") && isReturningToOrgPos == false)
        {
            if (other.name == "T1")
            {
                zoneList.Add("T1");
                LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0f, .25f);
            }
            else if (other.name == "T2")
            {
                zoneList.Add("T2");
            }
            else if (other.name == "T3")
            {
                zoneList.Add("T3");
            }
        }

        if (other.CompareTag("DreamingSheep"))
        {
            if (isReturningToOrgPos == false)
            {
                other.transform.GetComponent<SleepingGuy>().didCrystalOrbLeave = false;
                isOnSleepingSheep = true;

                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(1).gameObject.SetActive(true);
                InvokeRepeating("Count", 0f, 1f);

                GameObject.Find("Audio").transform.Find("MagicOrbLoop").GetComponent<AudioSource>().Play();
            }
        }
    }

    /// <summary>
    /// Exits are handled whatever the value of isReturningToOrgPos.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("FortuneOrbZone"))
        {
            if (other.name == "T1")
            {
                // List.Remove drops only the first matching entry and does nothing if the name is
                // absent, for example for a zone entered during a return.
                zoneList.Remove("T1");
            }
            else if (other.name == "T2")
            {
                zoneList.Remove("T2");
            }
            else if (other.name == "T3")
            {
                zoneList.Remove("T3");
            }
        }

        // Leaving the target undoes the enter step: didCrystalOrbLeave set, children 0 and 1
        // hidden, child 2 faded out, counter and isVisible reset, Count stopped and the loop audio
        // stopped.
        if (other.CompareTag("FortuneTellingCustomer"))
        {
            other.transform.GetComponent<FortuneCustomer>().didCrystalOrbLeave = true;
            isOnFortuneTellingCustomer = false;

            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);

            LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0f, .25f);
            counter = 0;
            isVisible = false;
            CancelInvoke("Count");

            GameObject.Find("Audio").transform.Find("MagicOrbLoop").GetComponent<AudioSource>().Stop();
        }

        if (other.CompareTag("SheepOrbZone"))
        {
            if (other.name == "T1")
            {
                zoneList.Remove("T1");
            }
            else if (other.name == "T2")
            {
                zoneList.Remove("T2");
            }
            else if (other.name == "T3")
            {
                zoneList.Remove("T3");
            }
        }

        // Mirrors the customer exit for a sheep.
        if (other.CompareTag("DreamingSheep"))
        {
            other.transform.GetComponent<SleepingGuy>().didCrystalOrbLeave = true;
            isOnSleepingSheep = false;

            transform.GetChild(0).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(1).gameObject.SetActive(false);

            LeanTween.alphaCanvas(transform.GetChild(2).GetComponent<CanvasGroup>(), 0f, .25f);
            counter = 0;
            isVisible = false;
            CancelInvoke("Count");

            GameObject.Find("Audio").transform.Find("MagicOrbLoop").GetComponent<AudioSource>().Stop();
        }
    }

    /// <summary>
    /// Required by IPointerDownHandler; takes no action.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {

    }

    /// <summary>
    /// Starts a hold unless build mode is on.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!GameManager.Instance.isBuildModeOn)
        {
            // Fades out and removes any object named Arrow(Clone) when a drag begins.
            if (GameObject.Find("Arrow(Clone)") != null)
            {
                GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            }

            // Cancels the return tween and with it the reparenting in its completion callback, so
            // a mid-return grab leaves the orb where it is; clearing isReturningToOrgPos lets
            // zones register again.
            LeanTween.cancel(gameObject);
            isReturningToOrgPos = false;
            isBeingHeld = true;
            GameManager.Instance.hasItemInHand = true;
        }
    }
}
