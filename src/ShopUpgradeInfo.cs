/*
 * Drives one shop upgrade slot. It copies a ShopUpgrade's data into its fields, builds a localized
 * tooltip, can swap the static image for a Spine animation, and links the upgrade to a bool on
 * GameManager that it finds by reflection. Passive upgrades (category not starting with ACTIVE)
 * turn that bool on while the slot is enabled, and turn it off when the slot is disabled or
 * destroyed. Active upgrades become clickable instead: a click runs a coroutine chosen by id,
 * which hides the availability indicator, shows a CooldownTimer, applies the effect and, for
 * cooldown-based effects, makes the slot clickable again after the wait. The flag name is only set
 * by AssignIsUsedCheckVariable at the end of FillUpgradeInfo, so the enable and disable helpers
 * depend on that having run.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopUpgradeInfo : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Source data read by FillUpgradeInfo, so it must be assigned before Start runs.
    /// </summary>
    public ShopUpgrade shopUpgrade;
    public List<Sprite> upgradeSprites = new List<Sprite>();

    public int id;
    public string category;
    public int cost;
    public string upgradeName;
    public Image upgradeImage;
    public string description;
    public bool isAvailable;
    public GameObject availabilityIndicator;
    public GameObject cooldownIndicator;
    public GameObject effectCountdownIndicator;
    /// <summary>
    /// Name of a public bool field on GameManager, built as "is" + the upgrade name without spaces
    /// + "UpgradeUsed". For example, "Slime Vacuum 2" gives isSlimeVacuum2UpgradeUsed, which is the
    /// flag SlimeVacuum reads.
    /// </summary>
    public string isUsedCheckVariable;

    public string localizedShopUpgradeName;
    public string localizedShopUpgradeDescription;

    public Sprite defaultSprite;

    public bool isRepLocked;
    public int reputationAmountToUnlock;

    /// <summary>
    /// On re-enable this undoes OnDisable: an active upgrade becomes clickable again and a passive
    /// one sets its GameManager flag back to true. The reflection write is skipped when GameManager
    /// has no public field with that name.
    /// </summary>
    private void OnEnable()
    {
        if (category.StartsWith("ACTIVE"))
        {
            MakeAvailable();
        }
        else
        {
            if (GameManager.Instance.GetType().GetField(isUsedCheckVariable) != null)
                GameManager.Instance.GetType().GetField(isUsedCheckVariable).SetValue(GameManager.Instance, true);
        }
    }

    void Start()
    {
        FillUpgradeInfo();
    }

    /// <summary>
    /// Copies the plain values first. For a non-zero Id it then fills the visuals and tooltip.
    /// Last, it calls AssignIsUsedCheckVariable, which is what switches a passive effect on.
    /// </summary>
    public void FillUpgradeInfo()
    {
        id = shopUpgrade.Id;
        category = shopUpgrade.Category;
        cost = shopUpgrade.Cost;
        upgradeName = shopUpgrade.Name;

        isRepLocked = shopUpgrade.IsReputationLocked;
        reputationAmountToUnlock = shopUpgrade.ReputationAmountToUnlock;

        // An Id of 0 skips the image, description, localization, animation and tooltip, so only
        // the copied values and the flag setup apply.
        if (shopUpgrade.Id != 0)
        {
            upgradeImage.sprite = shopUpgrade.Image;
            description = shopUpgrade.Description;

            // Localized text is read from a field named "Name" or "Description" plus the suffix
            // for the current language index. GetField returns null when no such public field
            // exists, so every suffix needs a matching field on ShopUpgrade.
            localizedShopUpgradeName = (string)shopUpgrade.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(shopUpgrade);
            localizedShopUpgradeDescription = (string)shopUpgrade.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(shopUpgrade);

            if (shopUpgrade.IsAnimated)
            {
                // The base Image is made fully transparent so that only the Spine skeleton on
                // child 0 is visible.
                var imageColor = GetComponent<Image>().color;
                imageColor.a = 0f;
                GetComponent<Image>().color = imageColor;

                transform.GetChild(0).gameObject.SetActive(true);
                // Picks the first skeleton asset whose name contains the upgrade name, or null if
                // none does. Initialize(true) rebuilds the graphic so the newly assigned asset
                // takes effect.
                transform.GetChild(0).GetComponent<SkeletonGraphic>().skeletonDataAsset = GameManager.Instance.shopUpgradeAnimationSkeletons.Where(skeleton => skeleton.name.Contains(shopUpgrade.Name)).FirstOrDefault();
                transform.GetChild(0).GetComponent<SkeletonGraphic>().Initialize(true);

                //fix catnip position
                if (GetComponent<Image>().sprite.name == "catnip")
                {
                    // The offset is chosen from the sprite on this object's own Image. Each listed
                    // name gets a fixed downward shift, and any other name leaves the skeleton's
                    // local position unchanged.
                    transform.GetChild(0).localPosition = new Vector2(0, -85f);
                }
                else if (GetComponent<Image>().sprite.name == "frogjar")
                {
                    transform.GetChild(0).localPosition = new Vector2(0, -87.5f);
                }
                else if (GetComponent<Image>().sprite.name == "conch1" || GetComponent<Image>().sprite.name == "conch2" || GetComponent<Image>().sprite.name == "conch3" || GetComponent<Image>().sprite.name == "conch4")
                {
                    transform.GetChild(0).localPosition = new Vector2(0, -75f);
                }
            }

            // The tooltip is the name in white, a line break, then the description. In both parts
            // "/z" becomes a comma, and the full-width colon, exclamation mark, question mark,
            // parentheses and semicolon become their ASCII forms.
            GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedShopUpgradeName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";") + "</color><br>" + localizedShopUpgradeDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            // Because && short-circuits, SteamUtils is only queried once SteamManager reports that
            // it is initialized. On a Steam Deck, "Click" and "click" in the tooltip are reworded
            // to "Press" and "press".
            if (SteamManager.Initialized && Steamworks.SteamUtils.IsSteamRunningOnSteamDeck())
            {
                GetComponent<ReactToPointer>().TooltipMessage = GetComponent<ReactToPointer>().TooltipMessage.Replace("Click", "Press").Replace("click", "press");
            }
        }

        AssignIsUsedCheckVariable();
    }

    /// <summary>
    /// A click does something only while the slot is available, build mode is off and the ShopTimer
    /// on the object named Shop has time left. Ids without a branch do nothing. Each effect
    /// coroutine sets isAvailable to false first, so clicks during a cooldown are ignored.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (isAvailable && !GameManager.Instance.isBuildModeOn && GameObject.Find("Shop").GetComponent<ShopTimer>().remainingTime > 0)
        {
            if (id == 5022) //Hex-a-random-Thief
            {
                StartCoroutine(HexARandomThief());
            }
            if (id == 5023) //Dreamy perfume
            {
                StartCoroutine(StopAllCustomerPatiences());
            }
            if (id == 5025) //Double tips
            {
                StartCoroutine(DoubleTips());
            }
            if (id == 5033) //"Hey, Mr Sandman!" 40s
            {
                StartCoroutine(WakeUpSheeps(40));
            }
            if (id == 5034) //"Hey, Mr Sandman!" 20s
            {
                StartCoroutine(WakeUpSheeps(20));
            }
            if (id == 5041) //"Hey, Mr Sandman!" 10s
            {
                StartCoroutine(WakeUpSheeps(10));
            }
            if (id == 5038) //A conch of an idea!
            {
                StartCoroutine(SummonCustomer(12));
                // Plays "active" once on track 0 and queues the looping "idle" after it, so the
                // conch returns to idle on its own.
                transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "active", false);
                transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "idle", true, 0);
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Conch").GetComponent<AudioSource>());

            }
            if (id == 5039) //Two conches of an idea!
            {
                StartCoroutine(SummonCustomer(10));
                transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "active", false);
                transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "idle", true, 0);
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Conch").GetComponent<AudioSource>());
            }
            if (id == 5040) //Three conches of an idea!
            {
                StartCoroutine(SummonCustomer(8));
                transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "active", false);
                transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "idle", true, 0);
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Conch").GetComponent<AudioSource>());
            }
            if (id == 5043) //Four conches of an idea!
            {
                StartCoroutine(SummonCustomer(6));
                transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "active", false);
                transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, "idle", true, 0);
                GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Conch").GetComponent<AudioSource>());
            }
        }
    }

    /// <summary>
    /// This is the shared shape of the effect coroutines. It fades the availability indicator to 0
    /// over 0.25 s and deactivates it, then shows a countdown indicator whose CooldownTimer gets
    /// the duration and a reset timer. It then applies the effect and waits, here for 60 s.
    /// </summary>
    IEnumerator HexARandomThief()
    {
        isAvailable = false;
        LeanTween.alphaCanvas(availabilityIndicator.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
        {
            availabilityIndicator.SetActive(false);
        });
        cooldownIndicator.SetActive(true);
        cooldownIndicator.transform.GetChild(0).GetComponent<CooldownTimer>().cooldown = 60f;
        cooldownIndicator.transform.GetChild(0).GetComponent<CooldownTimer>().cooldownTimer = 0f;
        LeanTween.alphaCanvas(cooldownIndicator.GetComponent<CanvasGroup>(), 1f, 0.25f);

        List<GameObject> thiefs = GameObject.FindGameObjectsWithTag("Thief").ToList();
        // Integer Random.Range excludes its upper bound, so the index runs from 0 to Count-1. With
        // no Thief-tagged objects nothing is hexed, but the cooldown still runs.
        if (thiefs.Count > 0)
            thiefs[Random.Range(0, thiefs.Count)].GetComponent<Thief>().HexThief();

        yield return new WaitForSeconds(60);
        // isAvailable becomes true only inside the completion callback, so the slot stays
        // unclickable until the 0.25 s fade-in has finished.
        LeanTween.alphaCanvas(availabilityIndicator.GetComponent<CanvasGroup>(), 1f, 0.25f).setOnComplete(() =>
        {
            isAvailable = true;
            availabilityIndicator.SetActive(true);
        });
    }

    /// <summary>
    /// Shows the 6 s window on effectCountdownIndicator rather than cooldownIndicator. Nothing in
    /// this coroutine sets isAvailable back to true. Only MakeAvailable does, when called from
    /// OnEnable or AssignIsUsedCheckVariable.
    /// </summary>
    IEnumerator StopAllCustomerPatiences()
    {
        isAvailable = false;
        LeanTween.alphaCanvas(availabilityIndicator.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
        {
            availabilityIndicator.SetActive(false);
        });
        effectCountdownIndicator.SetActive(true);
        effectCountdownIndicator.transform.GetChild(0).GetComponent<CooldownTimer>().cooldown = 6f;
        effectCountdownIndicator.transform.GetChild(0).GetComponent<CooldownTimer>().cooldownTimer = 0f;
        LeanTween.alphaCanvas(effectCountdownIndicator.GetComponent<CanvasGroup>(), 1f, 0.25f);

        //Effect start, Dreamy perfume
        GameManager.Instance.isDreamyPerfumeUpgradeUsed = true;

        yield return new WaitForSeconds(6);
        GameManager.Instance.isDreamyPerfumeUpgradeUsed = false;
        //Effect end
    }

    /// <summary>
    /// Same shape as StopAllCustomerPatiences, but with a 30 s window, and it toggles
    /// GameManager.isCatnipUpgradeUsed.
    /// </summary>
    IEnumerator DoubleTips()
    {
        isAvailable = false;
        LeanTween.alphaCanvas(availabilityIndicator.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
        {
            availabilityIndicator.SetActive(false);
        });
        effectCountdownIndicator.SetActive(true);
        effectCountdownIndicator.transform.GetChild(0).GetComponent<CooldownTimer>().cooldown = 30f;
        effectCountdownIndicator.transform.GetChild(0).GetComponent<CooldownTimer>().cooldownTimer = 0f;
        LeanTween.alphaCanvas(effectCountdownIndicator.GetComponent<CanvasGroup>(), 1f, 0.25f);

        //Effect start, Double tip
        GameManager.Instance.isCatnipUpgradeUsed = true;

        yield return new WaitForSeconds(30);
        GameManager.Instance.isCatnipUpgradeUsed = false;
        //Effect end
    }

    /// <summary>
    /// cooldownTime is both the CooldownTimer duration and the wait in seconds. For example, id
    /// 5041 passes 10, so the slot is clickable again about 10.25 s after the click.
    /// </summary>
    IEnumerator WakeUpSheeps(int cooldownTime)
    {
        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("Bell").GetComponent<AudioSource>());
        isAvailable = false;
        LeanTween.alphaCanvas(availabilityIndicator.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
        {
            availabilityIndicator.SetActive(false);
        });
        cooldownIndicator.SetActive(true);
        cooldownIndicator.transform.GetChild(0).GetComponent<CooldownTimer>().cooldown = cooldownTime;
        cooldownIndicator.transform.GetChild(0).GetComponent<CooldownTimer>().cooldownTimer = 0f;
        LeanTween.alphaCanvas(cooldownIndicator.GetComponent<CanvasGroup>(), 1f, 0.25f);

        //Effect start, "Hey, Mr Sandman!"
        List<GameObject> sleepingSheeps = GameObject.FindGameObjectsWithTag("SleepingSheep").ToList();
        // Both sleeping and dreaming sheep are collected. SleepingGuy.WakeUp ignores repeated
        // calls, so a sheep that is already waking is not rewarded twice.
        sleepingSheeps.AddRange(GameObject.FindGameObjectsWithTag("DreamingSheep").ToList());
        foreach (GameObject sleepingSheep in sleepingSheeps)
        {
            sleepingSheep.GetComponent<SleepingGuy>().WakeUp();
        }

        yield return new WaitForSeconds(cooldownTime);
        LeanTween.alphaCanvas(availabilityIndicator.GetComponent<CanvasGroup>(), 1f, 0.25f).setOnComplete(() =>
        {
            isAvailable = true;
            availabilityIndicator.SetActive(true);
        });
        //Effect end
    }

    /// <summary>
    /// Spawns one customer through the CustomerSpawner on the object named CustomerSlots, then
    /// keeps the slot unavailable for cooldownTime seconds.
    /// </summary>
    IEnumerator SummonCustomer(int cooldownTime)
    {
        isAvailable = false;
        LeanTween.alphaCanvas(availabilityIndicator.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() =>
        {
            availabilityIndicator.SetActive(false);
        });
        cooldownIndicator.SetActive(true);
        cooldownIndicator.transform.GetChild(0).GetComponent<CooldownTimer>().cooldown = cooldownTime;
        cooldownIndicator.transform.GetChild(0).GetComponent<CooldownTimer>().cooldownTimer = 0f;
        LeanTween.alphaCanvas(cooldownIndicator.GetComponent<CanvasGroup>(), 1f, 0.25f);

        GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().SpawnCustomer();

        yield return new WaitForSeconds(cooldownTime);
        LeanTween.alphaCanvas(availabilityIndicator.GetComponent<CanvasGroup>(), 1f, 0.25f).setOnComplete(() =>
        {
            isAvailable = true;
            availabilityIndicator.SetActive(true);
        });
    }

    /// <summary>
    /// Shows the indicator at full opacity immediately, without a tween, and makes the slot
    /// clickable.
    /// </summary>
    private void MakeAvailable()
    {
        availabilityIndicator.SetActive(true);
        availabilityIndicator.GetComponent<CanvasGroup>().alpha = 1f;
        isAvailable = true;
    }

    /// <summary>
    /// For a passive upgrade this switches its GameManager flag on. For an active one it only
    /// resets the slot to available.
    /// </summary>
    public void AssignIsUsedCheckVariable()
    {
        isUsedCheckVariable = "is" + shopUpgrade.Name.Replace(" ", "") + "UpgradeUsed";

        if (category.StartsWith("ACTIVE"))
        {
            MakeAvailable();
        }
        else
        {
            EnableUpgradeEffect();
        }
    }

    /// <summary>
    /// OnDestroy and OnDisable both clear the flag, so a passive effect lasts only while this slot
    /// is active in the scene.
    /// </summary>
    private void OnDestroy()
    {
        DisableUpgradeEffect();
    }

    private void OnDisable()
    {
        DisableUpgradeEffect();
    }

    public void DisableUpgradeEffect()
    {
        // GetField(string) finds public fields only. When GameManager has no field with this name,
        // the method does nothing.
        if (GameManager.Instance.GetType().GetField(isUsedCheckVariable) != null)
            GameManager.Instance.GetType().GetField(isUsedCheckVariable).SetValue(GameManager.Instance, false);
    }

    public void EnableUpgradeEffect()
    {
        if (GameManager.Instance.GetType().GetField(isUsedCheckVariable) != null)
            GameManager.Instance.GetType().GetField(isUsedCheckVariable).SetValue(GameManager.Instance, true);
    }
}
