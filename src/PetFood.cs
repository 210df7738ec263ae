/*
 * A piece of food the player drags by the pointer and releases onto the familiar or onto the
 * slimed cat, or drops anywhere else. The trigger callbacks keep two flags that record which
 * target the food overlaps, and OnPointerUp reads them to pick one outcome. Feeding the familiar
 * hides its hunger indicator and plays eating animations; outside the tutorial it also puts the
 * familiar to sleep and schedules its next hunger after a random delay. Every release ends by
 * clearing the game manager's hand flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PetFood : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    /// <summary>
    /// Set and cleared only by OnTriggerEnter2D and OnTriggerExit2D; SerializeField lets these
    /// private flags show in the inspector.
    /// </summary>
    [SerializeField]
    private bool onFamiliar;
    [SerializeField]
    private bool onCatInSlime;

    public Sprite deliciousKibble;
    public Sprite kibble;
    /// <summary>
    /// Set on the first successful feed and never cleared in this class, so a later release over
    /// the familiar cannot feed it again.
    /// </summary>
    public bool isAlreadFed = false;

    private void Start()
    {
        // The sprite is chosen once, at start, from the Jar's ShopUpgradeInfo id: id 5030 gives
        // deliciousKibble, and any other id gives kibble.
        if (GameObject.Find("Jar").GetComponent<ShopUpgradeInfo>().id == 5030)
        {
            GetComponent<Image>().sprite = deliciousKibble;
        }
        else
        {
            GetComponent<Image>().sprite = kibble;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The pointer delta is in screen pixels, so the position goes to screen space, is shifted
        // there and comes back; z is kept, so depth is unchanged. A delta of (4, -2) moves the
        // food 4 pixels right and 2 down on screen.
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        screenPoint.x += eventData.delta.x;
        screenPoint.y += eventData.delta.y;
        transform.position = Camera.main.ScreenToWorldPoint(screenPoint);

        // Set the parent of item to be Shop
        transform.SetParent(GameObject.Find("Shop").transform);
        // Runs on every drag event; being the last sibling under Shop draws the food above the
        // Shop's other UI children.
        transform.SetAsLastSibling();
    }

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // All three must hold to feed the familiar: the food overlaps it, its HungerIndicator is
        // active in the hierarchy, and it has not been fed yet.
        if (onFamiliar == true && GameObject.Find("Familiar").transform.Find("HungerIndicator").gameObject.activeInHierarchy == true && isAlreadFed == false)
        {
            isAlreadFed = true;

            GetComponent<FadeAndDestroyObject>().FadeAndDestroy();

            // The indicator fades to alpha 0 over 0.25 s, and the hunger reset inside the callback
            // waits for that fade to finish.
            LeanTween.alphaCanvas(GameObject.Find("Familiar").transform.Find("HungerIndicator").GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
            {
                // The minimum delay is 25 with the delicious food upgrade and 20 without it.
                // Random.Range(float, float) then picks the seconds until GetHungry between that
                // minimum and hungerRangeMax.
                if (GameManager.Instance.isDeliciousFoodUpgradeUsed == true)
                {
                    GameObject.Find("Familiar").GetComponent<FamiliarHunger>().hungerRangeMin = 25f;
                }
                else
                {
                    GameObject.Find("Familiar").GetComponent<FamiliarHunger>().hungerRangeMin = 20f;
                }

                GameObject.Find("Familiar").transform.Find("HungerIndicator").gameObject.SetActive(false);

                // While the tutorial is enabled, no next hunger is scheduled.
                if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == false)
                {
                    GameObject.Find("Familiar").GetComponent<FamiliarHunger>().Invoke("GetHungry", Random.Range(GameObject.Find("Familiar").GetComponent<FamiliarHunger>().hungerRangeMin, GameObject.Find("Familiar").GetComponent<FamiliarHunger>().hungerRangeMax));
                }
            });

            GameAudioManager.instance.Play("CatBitesFood");

            // SetAnimation replaces track 0 with a single eating pass, and each AddAnimation
            // queues the next clip after it. Outside the tutorial the chain is eating, sleepy
            // eyes, sleeping, then a looping sleep idle; in the tutorial it is eating, then a
            // looping idle.
            GameObject.Find("Familiar").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "cat-eating", false);
            if (GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == false)
            {
                GameObject.Find("Familiar").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.AddAnimation(0, "cat-idle-sleepy-eyes", false, 0f);
                GameObject.Find("Familiar").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.AddAnimation(0, "cat-sleeping", false, 0f);
                GameObject.Find("Familiar").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.AddAnimation(0, "cat-sleep-idle", true, 0f);
                // Marks the familiar as sleeping, zeroes its counter, stops any pending or
                // repeating "Count" invoke and restores the indicator to full scale.
                GameObject.Find("Familiar").GetComponent<FamiliarHunger>().isSleeping = true;
                GameObject.Find("Familiar").GetComponent<FamiliarHunger>().counter = 0;
                GameObject.Find("Familiar").GetComponent<FamiliarHunger>().CancelInvoke("Count");
                GameObject.Find("Familiar").GetComponent<FamiliarHunger>().hungerIndicator.transform.localScale = Vector3.one;
            }
            else
            {
                GameObject.Find("Familiar").transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.AddAnimation(0, "cat-idle", true, 0f);
            }

            GameManager.Instance.numOfFamiliarsFed++;

            // Because the test is >=, the achievement call repeats on every feed after the 50th.
            if (GameManager.Instance.numOfFamiliarsFed >= 50)
            {
                SteamAchievementManager.Instance.Achieve("Achievement10");
            }

            // Tutorial step 9003 appears only on the very first feed, and only while the tutorial
            // is enabled.
            if (GameManager.Instance.numOfFamiliarsFed == 1 && GameObject.Find("GameCanvas").GetComponent<TutorialManager>().enabled == true)
            {
                TutorialManager.Instance.ShowTutorial(9003);
            }
        }
        else if (onCatInSlime == true && GameObject.Find("CatInSlime").transform.parent.GetComponent<CatInSlime>().canBeFed == true)
        {
            // The familiar is checked first, so this branch runs only when the familiar cannot be
            // fed.
            GameAudioManager.instance.Play("CatBitesFood");

            // canBeFed is cleared before the reward coroutine starts, so a second piece dropped on
            // the same cat takes the drop path instead.
            GameObject.Find("CatInSlime").transform.parent.GetComponent<CatInSlime>().canBeFed = false;
            GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            GameObject.Find("CatInSlime").transform.parent.GetComponent<CatInSlime>().StartCoroutine("GrantReward");

            GameManager.Instance.numOfSlimeCatsRescued++;

            if (GameManager.Instance.numOfSlimeCatsRescued >= 50)
            {
                SteamAchievementManager.Instance.Achieve("Achievement14");
            }
        }
        else
        {
            // Missed drop: gravity makes the food fall, raycastTarget false stops the pointer from
            // grabbing it again, and the object is destroyed 10 s later.
            GetComponent<Rigidbody2D>().gravityScale = 1f;
            GetComponent<Image>().raycastTarget = false;

            Destroy(gameObject, 10f);
        }

        // Runs after every branch, including both feeding paths.
        GameManager.Instance.hasItemInHand = false;
    }

    /// <summary>
    /// The familiar is found by its tag and the slimed cat by a name prefix, so both flags can be
    /// true at once.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Familiar") == true)
        {
            onFamiliar = true;
        }

        if (other.gameObject.name.StartsWith("CatInSlime") == true)
        {
            onCatInSlime = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Familiar") == true)
        {
            onFamiliar = false;
        }

        if (other.gameObject.name.StartsWith("CatInSlime") == true)
        {
            onCatInSlime = false;
        }
    }
}
