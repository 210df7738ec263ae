/*
 * Controls one tutorial message. It shows the localized text, dresses the familiar portrait,
 * blocks closing until a skip timer runs out, and on close fires the follow-up step for that
 * tutorial. TutorialManager.ShowTutorial instantiates it and assigns tutorial before Start runs.
 * Start then reads the localized field from that data and the familiar id from the save. Update
 * drains timerImage and sets canClose, which FadeAndDestroyObject checks before fading out. The
 * closing callback chains further tutorials through TutorialManager, spawns guide arrows at named
 * scene objects and starts gameplay pieces, and skips most of that when beingShownAgain is set.
 */
using Board2D;
using PaintIn3D;
using Spine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialInfo : MonoBehaviour
{
    public Tutorial tutorial;
    public TMP_Text tutorialText;
    [SerializeField] private GameObject sceneTransitionButton;
    [SerializeField] private GameObject buildButton;
    /// <summary>
    /// Set by CheckIfCanSkip. FadeAndDestroyObject does nothing until it is true.
    /// </summary>
    public bool canClose;
    public Image timerImage;
    /// <summary>
    /// Seconds elapsed since the message appeared, counted up to skipDuration.
    /// </summary>
    public float skipTimer;
    public float skipDuration = 2f;
    /// <summary>
    /// When true, closing skips every follow-up gated on it, so a replayed message does not spawn
    /// arrows, customers or stains again.
    /// </summary>
    public bool beingShownAgain;
    public GameObject familiar;
    public TMP_Text nameText;

    void Start()
    {
        FadeIn();
        // Reflection picks the localized variant. The field name is "Message" plus the suffix for
        // the current language index, and its value is cast to string.
        string message = (string)tutorial.GetType().GetField("Message" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(tutorial);
        // Turns the "/z" placeholder into a comma and full-width punctuation into its ASCII form
        // before display.
        tutorialText.text = message.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        if (SteamManager.Initialized)
        {
            // Only when the Steam API initialized, and only on a Steam Deck, is "Click"/"click"
            // rewritten to "Press"/"press".
            if (Steamworks.SteamUtils.IsSteamRunningOnSteamDeck())
            {
                tutorialText.text = tutorialText.text.Replace("Click", "Press").Replace("click", "press");
            }
        }

        // The familiar sprite id from save slot 0 selects both the skin and the display name
        // below. Ids outside 0–4 leave both as the prefab has them.
        int familiarSpriteId = Save.instance.Game.GetFamiliarSpriteId(0);
        Skeleton skeleton = familiar.transform.Find("SkeletonGraphic (Familiar)").GetComponent<Spine.Unity.SkeletonGraphic>().Skeleton;
        if (familiarSpriteId == 0)
        {
            skeleton.SetSkin("black");
        }
        else if (familiarSpriteId == 1)
        {
            skeleton.SetSkin("calico");
        }
        else if (familiarSpriteId == 2)
        {
            skeleton.SetSkin("orange");
        }
        else if (familiarSpriteId == 3)
        {
            skeleton.SetSkin("tekir");
        }
        else if (familiarSpriteId == 4)
        {
            skeleton.SetSkin("white");
        }
        // Resets the slots so the new skin's attachments appear, then applies the current
        // animation state so the change shows at once.
        skeleton.SetSlotsToSetupPose();
        familiar.transform.Find("SkeletonGraphic (Familiar)").GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.Apply(skeleton);
        
        if (familiarSpriteId == 0)
        {
            nameText.text = "Nekomancer";
        } else if (familiarSpriteId == 1)
        {
            nameText.text = "Sage";
        } else if (familiarSpriteId == 2)
        {
            nameText.text = "Lucipurr";
        } else if (familiarSpriteId == 3)
        {
            nameText.text = "Pix";
        } else if (familiarSpriteId == 4)
        {
            nameText.text = "Angie";
        }
    }

    void Update()
    {
        // Counting stops once skipDuration is reached, so the bar and canClose stay settled.
        // Scaled Time.deltaTime is used here, unlike the fades, which ignore time scale, so a zero
        // time scale stalls the skip timer.
        if (skipTimer < skipDuration)
        {
            skipTimer += Time.deltaTime;
            // The fill drops from 1 to 0 as time passes. With skipDuration 2, the fill is 0.75
            // after 0.5 s, and once skipTimer passes 2 the clamp yields exactly 0.
            timerImage.GetComponent<Image>().fillAmount = 1 - Mathf.Clamp01(skipTimer / skipDuration);
            CheckIfCanSkip();
        }
    }

    void CheckIfCanSkip()
    {
        // The exact zero test works because Clamp01 caps the ratio at 1. canClose is therefore set
        // in the frame the timer expires.
        if (timerImage.GetComponent<Image>().fillAmount == 0)
        {
            canClose = true;
        }
    }

    private void OnEnable()
    {
        // Fades in again whenever the object is re-enabled.
        FadeIn();
    }

    public void FadeAndDestroyObject()
    {
        // Close requests made before the skip timer expires are ignored.
        if (canClose == true)
        {
            // The fade ignores time scale, so a message can close while the game is paused. The
            // follow-ups run only after the fade finishes.
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0f, 0.25f).setIgnoreTimeScale(true)
                .setOnComplete((() =>
                {
                    // 9001 chains to 9002 even when shown again. Every other id below acts only on
                    // its first showing.
                    if (tutorial.Id == 9001)
                    {
                        TutorialManager.Instance.ShowTutorial(9002);
                    }

                    if (tutorial.Id == 9002 && beingShownAgain == false)
                    {
                        // Each arrow is parented under a named spawn point, which must exist in
                        // the scene when this runs.
                        GameObject arrow = Instantiate(GameManager.Instance.arrowPrefab,
                            GameObject.Find("ArrowSpawnPointPetfood").transform);
                    }
                    
                    if (tutorial.Id == 9003 && beingShownAgain == false)
                    {
                        // Spawns a regular customer through the CustomerSpawner on CustomerSlots.
                        GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().SpawnCustomerWithType(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().customerPrefab);
                    }

                    if (tutorial.Id == 9005 && beingShownAgain == false)
                    {
                        GameObject arrow = Instantiate(GameManager.Instance.arrowPrefab,
                            GameObject.Find("ArrowSpawnPointCrystalOrb").transform);
                    }

                    if (tutorial.Id == 9006 && beingShownAgain == false)
                    {
                        TutorialManager.Instance.ShowTutorial(9007);
                    }
                    
                    if (tutorial.Id == 9007 && beingShownAgain == false)
                    {
                        // Spawns a stain, then shows 9008 straight away.
                        GameObject.Find("StainSlots").GetComponent<StainSpawner>().SpawnStain();
                        TutorialManager.Instance.ShowTutorial(9008);
                    }
                    
                    if (tutorial.Id == 9008 && beingShownAgain == false)
                    {
                        GameObject arrow = Instantiate(GameManager.Instance.arrowPrefab,
                            GameObject.Find("ArrowSpawnPointRag").transform);
                    }
                    
                    if (tutorial.Id == 9009 && beingShownAgain == false)
                    {
                        GameObject arrow = Instantiate(GameManager.Instance.arrowPrefab,
                            GameObject.Find("ArrowSpawnPointWand").transform);
                        // Starts the thief's stealing here, because Thief.Start does not schedule
                        // it while the tutorial component is enabled.
                        GameObject.FindGameObjectWithTag("Thief").GetComponent<Thief>().InvokeRepeating("StealGold", CustomerSpawner.Instance.thiefInitialDelay, CustomerSpawner.Instance.thiefStealingFrequency);
                    }
                    
                    if (tutorial.Id == 9010 && beingShownAgain == false)
                    {
                        // Spawns the sleeping customer. 9010 is the message Thief.HexThief shows
                        // on the first hex.
                        GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().SpawnCustomerWithType(GameObject.Find("CustomerSlots").GetComponent<CustomerSpawner>().sleepingGuyPrefab);
                    }
                    
                    if (tutorial.Id == 9013 && beingShownAgain == false)
                    {
                        GameObject arrow = Instantiate(GameManager.Instance.arrowPrefab,
                            GameObject.Find("ArrowSpawnPointVoidJar").transform);
                    }

                    if (tutorial.Id == 9015 && beingShownAgain == false)
                    {
                        GameObject shopMapArrow = Instantiate(GameManager.Instance.arrowPrefab,
                            GameObject.Find("ShopMapButtonArrowSpawnPoint").transform);
                        // Reveals the shop's map and build buttons along with the arrow.
                        GameObject.Find("Shop").GetComponent<ShopTimer>().mapButton.SetActive(true);
                        GameObject.Find("Shop").GetComponent<ShopTimer>().buildButton.SetActive(true);
                    }
                    
                    if (tutorial.Id == 9016 && beingShownAgain == false)
                    {
                        GameObject arrow = Instantiate(GameManager.Instance.arrowPrefab,
                            GameObject.Find("ArrowSpawnPoint").transform);
                    }

                    
                    if (tutorial.Id == 9017 && beingShownAgain == false)
                    {
                        // Deactivates FarmingPatchBlocker.
                        GameObject.Find("FarmingPatchBlocker").SetActive(false);
                    }
                    
                    if (tutorial.Id == 9018 && beingShownAgain == false)
                    {
                        GameObject watchingCanArrow = Instantiate(GameManager.Instance.arrowPrefab,
                            GameObject.Find("ArrowSpawnPointWateringCan").transform);
                    }
                    
                    if (tutorial.Id == 9019 && beingShownAgain == false)
                    {
                        GameObject sanctuaryMapArrow = Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("SanctuaryMapButtonArrowSpawnPoint").transform);
                        // Also reveals the sanctuary's map button.
                        GameObject.Find("Sanctuary").GetComponent<SanctuaryAudioManager>().mapButton.SetActive(true);
                    }
                    
                    if (tutorial.Id == 9021 && beingShownAgain == false)
                    {
                        TutorialManager.Instance.ShowTutorial(9022);
                    }
                    
                    if (tutorial.Id == 9022 && beingShownAgain == false)
                    {
                        GameObject arrow = Instantiate(GameManager.Instance.arrowPrefab,
                            GameObject.Find("ArrowSpawnPointCauldron").transform);
                    }
                    
                    if (tutorial.Id == 9023 && beingShownAgain == false)
                    {
                        TutorialManager.Instance.ShowTutorial(9024);
                    }
                    
                    if (tutorial.Id == 9024 && beingShownAgain == false)
                    {
                        GameObject plantBoxArrow = Instantiate(GameManager.Instance.arrowPrefab,
                            GameObject.Find("ArrowSpawnPointPlantBox").transform);
                        // Turns off the first child of the crafting station's blocker alongside
                        // the plant box arrow.
                        GameObject.Find("CraftingStation").GetComponent<CraftingStationAudioManager>().craftingStationBlocker.transform.GetChild(0).gameObject.SetActive(false);
                    }
                    
                    // Same pattern as the other ids, using the TutorialID constant instead of a
                    // literal.
                    if (tutorial.Id == TutorialID.CauldronPourMineral && beingShownAgain == false)
                    {
                        GameObject mineralBoxArrow = Instantiate(GameManager.Instance.arrowPrefab,
                            GameObject.Find("ArrowSpawnPointMineralBox").transform);
                    }

                    if (tutorial.Id == 9026 && beingShownAgain == false)
                    {
                        // On the open stirring minigame, startTimer is set before StartMinigame is
                        // called.
                        GameObject.Find("CauldronStirringMinigame(Clone)").GetComponent<BarColorInfoParser>().startTimer = true;
                        GameObject.Find("CauldronStirringMinigame(Clone)").GetComponent<BarColorInfoParser>().StartMinigame();
                    }

                    if (tutorial.Id == 9027 && beingShownAgain == false)
                    {
                        // Moves the spawn point to the end of its siblings so the arrow under it
                        // draws above them.
                        GameObject.Find("ArrowSpawnPointResultSlot").transform.SetAsLastSibling();
                        GameObject arrow = Instantiate(GameManager.Instance.arrowPrefab,
                            GameObject.Find("ArrowSpawnPointResultSlot").transform);
                    }
                    
                    if (tutorial.Id == 9031 && beingShownAgain == false)
                    {
                        GameObject sanctuaryMapArrow = Instantiate(GameManager.Instance.arrowPrefab, GameObject.Find("BuildButtonArrowSpawnPoint").transform);
                    }
                    
                    // The message is destroyed only after every follow-up has run.
                    Destroy(gameObject);
                }));
            
            // Three seconds after closing begins, the replay button may be shown. This callback
            // touches no member of this object, so it still runs after Destroy.
            LeanTween.delayedCall(3f, () =>
            {
                // Comparing the Find result with false uses Unity's bool conversion, which is true
                // when nothing was found. The button also needs the current id to be above 9003
                // and the day not to be 2.
                if (GameObject.Find("TutorialMessage(Clone)") == false && TutorialManager.Instance.currentTutorialId > 9003 && GameManager.Instance.day != 2)
                {
                    GameManager.Instance.displayLastTutorialButton.SetActive(true);
                    LeanTween.alphaCanvas(GameManager.Instance.displayLastTutorialButton.GetComponent<CanvasGroup>(),
                        1f, 0.25f);
                }
            });
        }
    }

    public void FadeIn()
    {
        // Brings the CanvasGroup to full alpha over 0.25 s, ignoring time scale.
        LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 1f, 0.25f).setIgnoreTimeScale(true);
    }
}
