/*
 * Drives a wand minigame. Start shows the first wand sprite for the selected recipe id and, in the
 * new variant, a matching dirty overlay texture. After leaves are removed (all at once through
 * DetachAllLeaves, for example), CheckIfAllLeavesAreDetached opens the next stage: a crystal
 * charging bar in the old variant, or the scratch-card components on the dirty layer and a chisel
 * cursor in the new one. UpdateWandImage cross-fades to the sprite indexed by numOfSuccessfulHits,
 * so each per-wand list is a sequence of stages read by hit count. The child
 * WandMinigameClickDetector lowers totalClicksLeft, which UpdateTotalClicksLeftText displays.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WandCharger : MonoBehaviour
{
    /// <summary>
    /// Each per-wand list is indexed by numOfSuccessfulHits: element 0 is shown at Start and
    /// element n after n successful hits. A list therefore needs more entries than the highest hit
    /// count reached for its recipe.
    /// </summary>
    public List<Sprite> lunarWandSprites = new List<Sprite>();
    public List<Sprite> voidWandSprites = new List<Sprite>();
    public List<Sprite> elderWandSprites = new List<Sprite>();
    public List<Sprite> earthenWandSprites = new List<Sprite>();

    public List<Sprite> solarWandSprites = new List<Sprite>();
    public List<Sprite> luminousWandSprites = new List<Sprite>();
    public List<Sprite> airWandSprites = new List<Sprite>();
    public List<Sprite> waterWandSprites = new List<Sprite>();
    public List<Sprite> fireWandSprites = new List<Sprite>();
    public List<Sprite> allPurposeWandSprites = new List<Sprite>();
    public List<Sprite> snartWandSprites = new List<Sprite>();
    public List<Sprite> elementalWandSprites = new List<Sprite>();
    public List<Sprite> clockworkWandSprites = new List<Sprite>();
    public List<Sprite> celestialWandSprites = new List<Sprite>();

    /// <summary>
    /// Overlay textures indexed in the order of the recipe checks in Start: 0 to 3 for the first
    /// four ids and 4 to 13 for the rest. The list must reach the index of the selected recipe, and
    /// fourteen entries cover every id.
    /// </summary>
    public List<Texture> dirtyWandSprites = new List<Texture>();

    public GameObject crystalChargingBarPrefab;
    /// <summary>
    /// Start sets this to 2 in the new variant; otherwise the inspector value stands.
    /// </summary>
    public int numOfSuccessfulHitsNeeded = 0;
    /// <summary>
    /// UpdateWandImage uses this as the sprite index, and a value of zero is the condition for
    /// tutorial 9029. This class never changes it.
    /// </summary>
    public int numOfSuccessfulHits = 0;
    /// <summary>
    /// Drops by one per click on WandMinigameClickDetector and can go negative. The label clamps
    /// the shown value at 0.
    /// </summary>
    public int totalClicksLeft = 0;
    public TMP_Text totalClickLeftText;
    public GameObject clicksLeftInfo;

    /// <summary>
    /// DetachAllLeaves skips null entries. Destroyed Unity objects also compare equal to null.
    /// </summary>
    public List<GameObject> leaves = new List<GameObject>();

    public GameObject dirtyLayer;

    /// <summary>
    /// Chooses the variant. False ends leaf removal with a crystal charging bar. True ends it with
    /// the scratch-card dirty layer, sets a hit target of 2 and can show a detach-all button.
    /// </summary>
    public bool isNewMinigame = false;
    public GameObject gemPrefab;

    public GameObject detachAllLeavesButton;
    /// <summary>
    /// Set on the first DetachAllLeaves call so the bulk detach runs only once.
    /// </summary>
    public bool didDetachAllLeaves = false;
    /// <summary>
    /// Only the sprite list of the matching recipe is read, at index 0. An id outside these
    /// fourteen leaves the Image sprite as it was set in the scene.
    /// </summary>
    void Start()
    {
        if (GameManager.Instance.selectedRecipeId == 4023)
            gameObject.GetComponent<Image>().sprite = lunarWandSprites[0];
        else if (GameManager.Instance.selectedRecipeId == 4025)
            gameObject.GetComponent<Image>().sprite = voidWandSprites[0];
        else if (GameManager.Instance.selectedRecipeId == 4027)
            gameObject.GetComponent<Image>().sprite = elderWandSprites[0];
        else if (GameManager.Instance.selectedRecipeId == 4029)
            gameObject.GetComponent<Image>().sprite = earthenWandSprites[0];

//second path wand minigames

        else if (GameManager.Instance.selectedRecipeId == 4024)
            gameObject.GetComponent<Image>().sprite = solarWandSprites[0];
        else if (GameManager.Instance.selectedRecipeId == 4026)
            gameObject.GetComponent<Image>().sprite = luminousWandSprites[0];
        else if (GameManager.Instance.selectedRecipeId == 4040)
            gameObject.GetComponent<Image>().sprite = allPurposeWandSprites[0];
        else if (GameManager.Instance.selectedRecipeId == 4045)
            gameObject.GetComponent<Image>().sprite = fireWandSprites[0];
        else if (GameManager.Instance.selectedRecipeId == 4046)
            gameObject.GetComponent<Image>().sprite = waterWandSprites[0];
        else if (GameManager.Instance.selectedRecipeId == 4047)
            gameObject.GetComponent<Image>().sprite = airWandSprites[0];
        else if (GameManager.Instance.selectedRecipeId == 4041)
            gameObject.GetComponent<Image>().sprite = snartWandSprites[0];
        else if (GameManager.Instance.selectedRecipeId == 4042)
            gameObject.GetComponent<Image>().sprite = elementalWandSprites[0];
        else if (GameManager.Instance.selectedRecipeId == 4043)
            gameObject.GetComponent<Image>().sprite = clockworkWandSprites[0];
        else if (GameManager.Instance.selectedRecipeId == 4044)
            gameObject.GetComponent<Image>().sprite = celestialWandSprites[0];

        // The second chain keeps the same recipe order as the first, so each id maps to a fixed
        // dirtyWandSprites index. For example, 4029 maps to 3 and 4024 maps to 4.
        if (isNewMinigame)
        {
            if (GameManager.Instance.selectedRecipeId == 4023)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[0];
            else if (GameManager.Instance.selectedRecipeId == 4025)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[1];
            else if (GameManager.Instance.selectedRecipeId == 4027)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[2];
            else if (GameManager.Instance.selectedRecipeId == 4029)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[3];


//second path wand minigames

            else if (GameManager.Instance.selectedRecipeId == 4024)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[4];
            else if (GameManager.Instance.selectedRecipeId == 4026)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[5];
            else if (GameManager.Instance.selectedRecipeId == 4040)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[6];
            else if (GameManager.Instance.selectedRecipeId == 4045)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[7];
            else if (GameManager.Instance.selectedRecipeId == 4046)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[8];
            else if (GameManager.Instance.selectedRecipeId == 4047)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[9];
            else if (GameManager.Instance.selectedRecipeId == 4041)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[10];
            else if (GameManager.Instance.selectedRecipeId == 4042)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[11];
            else if (GameManager.Instance.selectedRecipeId == 4043)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[12];
            else if (GameManager.Instance.selectedRecipeId == 4044)
                dirtyLayer.GetComponent<RawImage>().texture = dirtyWandSprites[13];

            // Activated even when no id matched, in which case the RawImage keeps the texture it
            // already has.
            dirtyLayer.SetActive(true);
            numOfSuccessfulHitsNeeded = 2;

            // The button appears only when unlockable 100203 is in the unlocked set.
            // DetachAllLeaves and CheckIfAllLeavesAreDetached find this same object by the name
            // DetachAllLeavesButton, so the object must carry that name.
            if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100203))
                detachAllLeavesButton.SetActive(true);
        }
    }

    /// <summary>
    /// Counts Leaf components on this object and its active children; GetComponentsInChildren
    /// without includeInactive skips inactive objects. A count of 0 or 1 counts as done, so the
    /// check passes while one Leaf is still present. Any larger count does nothing.
    /// </summary>
    public void CheckIfAllLeavesAreDetached()
    {
        var listOfLeaves = new List<Leaf>(GetComponentsInChildren<Leaf>());

        if (listOfLeaves.Count == 1 || listOfLeaves.Count == 0)
        {
            if (!isNewMinigame)
            {
                // These are the same steps as InstantiateCrystalChargingBar. The bar is parented
                // to the object named MinigamePanel(Clone), brought to the front with
                // SetAsLastSibling and placed 300 units right of the parent's pivot. Meanwhile the
                // clicks-left info fades out over 0.25 s.
                var currentCrystalChargingBar = Instantiate(crystalChargingBarPrefab, GameObject.Find("MinigamePanel(Clone)").transform);
                LeanTween.alphaCanvas(clicksLeftInfo.GetComponent<CanvasGroup>(), 0, .25f);
                currentCrystalChargingBar.transform.SetAsLastSibling();
                currentCrystalChargingBar.transform.localPosition = new Vector2(300, 0);

                // Disabling ClickDetector stops further clicks from being counted. Find returns
                // only active objects, so a later run finds nothing and skips this step.
                if (GameObject.Find("ClickDetector") != null)
                    GameObject.Find("ClickDetector").SetActive(false);

                var tutorialManager = GameObject.Find("GameCanvas").GetComponent<TutorialManager>();

                // Tutorial 9029 is shown only while the tutorial manager is enabled and before any
                // successful hit.
                if (tutorialManager.enabled && numOfSuccessfulHits == 0)
                {
                    TutorialManager.Instance.ShowTutorial(9029);
                }
            }

            if (isNewMinigame)
            {
                if (GameObject.Find("ClickDetector") != null)
                    GameObject.Find("ClickDetector").SetActive(false);
                // After the fade the button is deactivated, so a later Find returns null and the
                // fade is not started again.
                if (GameObject.Find("DetachAllLeavesButton") != null)
                    LeanTween.alphaCanvas(GameObject.Find("DetachAllLeavesButton").GetComponent<CanvasGroup>(), 0, .25f).setOnComplete(() => { GameObject.Find("DetachAllLeavesButton").SetActive(false); });

                // Both cursor states switch to the chisel image. The scratch-card mask and
                // dissolve components on the dirty layer are enabled only here, once the leaf
                // check has passed.
                GameManager.Instance.normalCursor.GetComponent<Image>().sprite = GameManager.Instance.chiselCursorImage;
                GameManager.Instance.holdingCursor.GetComponent<Image>().sprite = GameManager.Instance.chiselCursorImage;

                dirtyLayer.GetComponent<ScratchCard.ScratchCardMaskUGUI>().enabled = true;
                dirtyLayer.GetComponent<ScratchCard.ScratchCardMaskUGUIDissolve>().enabled = true;

                var tutorialManager = GameObject.Find("GameCanvas").GetComponent<TutorialManager>();

                // Unlike the old branch, tutorial 9032 does not depend on the hit count.
                if (tutorialManager.enabled)
                {
                    TutorialManager.Instance.ShowTutorial(9032);
                }
            }
        }
    }

    /// <summary>
    /// Shows the remaining clicks clamped at zero. A value of -3 shows 0, and 4 shows 4.
    /// </summary>
    public void UpdateTotalClicksLeftText()
    {
        totalClickLeftText.text = totalClicksLeft >= 0 ? totalClicksLeft.ToString() : 0.ToString();
    }

    /// <summary>
    /// Fades the wand Image to transparent over 0.25 s, swaps its sprite, then fades back over 0.25
    /// s. numOfSuccessfulHits is read inside the completion callback, so the count at the end of
    /// the fade is used, not the count at the call. With 2 hits and recipe 4024, the wand ends on
    /// solarWandSprites[2].
    /// </summary>
    public void UpdateWandImage()
    {
        if (GameManager.Instance.selectedRecipeId == 4023)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().lunarWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }
        else if (GameManager.Instance.selectedRecipeId == 4025)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().voidWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }
        else if (GameManager.Instance.selectedRecipeId == 4027)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().elderWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }
        else if (GameManager.Instance.selectedRecipeId == 4029)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().earthenWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }

//second path wand minigames

        else if (GameManager.Instance.selectedRecipeId == 4024)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().solarWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }
        else if (GameManager.Instance.selectedRecipeId == 4026)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().luminousWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }
        else if (GameManager.Instance.selectedRecipeId == 4040)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().allPurposeWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }
        else if (GameManager.Instance.selectedRecipeId == 4045)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().fireWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }
        else if (GameManager.Instance.selectedRecipeId == 4046)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().waterWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }
        else if (GameManager.Instance.selectedRecipeId == 4047)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().airWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }
        else if (GameManager.Instance.selectedRecipeId == 4041)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().snartWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }
        else if (GameManager.Instance.selectedRecipeId == 4042)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().elementalWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }
        else if (GameManager.Instance.selectedRecipeId == 4043)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().clockworkWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }
        else if (GameManager.Instance.selectedRecipeId == 4044)
        {
            LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 0), 0.25f)
                .setOnComplete(() =>
                {
                    gameObject.GetComponent<Image>().sprite = gameObject.GetComponent<WandCharger>().celestialWandSprites[gameObject.GetComponent<WandCharger>().numOfSuccessfulHits];
                    LeanTween.color(gameObject.GetComponent<Image>().rectTransform, new Color32(255, 255, 255, 255), 0.25f);
                });
        }

        // Runs whether or not a recipe matched. The first child must hold the SkeletonGraphic; it
        // is unfrozen and restarted on track 0 with the non-looping animation named "animation".
        transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().freeze = false;
        transform.GetChild(0).GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false);
    }

    /// <summary>
    /// Shows the crystal charging bar directly, without counting leaves, using the same steps as
    /// the old-variant branch of CheckIfAllLeavesAreDetached.
    /// </summary>
    public void InstantiateCrystalChargingBar()
    {
        var currentCrystalChargingBar = Instantiate(crystalChargingBarPrefab, GameObject.Find("MinigamePanel(Clone)").transform);
        LeanTween.alphaCanvas(clicksLeftInfo.GetComponent<CanvasGroup>(), 0, .25f);
        currentCrystalChargingBar.transform.SetAsLastSibling();
        currentCrystalChargingBar.transform.localPosition = new Vector2(300, 0);

        if (GameObject.Find("ClickDetector") != null)
            GameObject.Find("ClickDetector").SetActive(false);

        var tutorialManager = GameObject.Find("GameCanvas").GetComponent<TutorialManager>();

        if (tutorialManager.enabled && numOfSuccessfulHits == 0)
        {
            TutorialManager.Instance.ShowTutorial(9029);
        }
    }

    public void DetachAllLeaves()
    {
        // The flag is set before any leaf is touched, so a second press does nothing.
        if (!didDetachAllLeaves)
        {
            didDetachAllLeaves = true;
            LeanTween.alphaCanvas(GameObject.Find("DetachAllLeavesButton").GetComponent<CanvasGroup>(), 0, .25f).setOnComplete(() => { GameObject.Find("DetachAllLeavesButton").SetActive(false); });

            // Each non-null leaf is detached and queues its own CheckIfAllLeavesAreDetached after
            // 1.6 s. With five leaves, the check therefore runs five times about 1.6 s after the
            // press.
            foreach (var leaf in leaves)
            {
                if (leaf != null)
                {
                    leaf.GetComponent<Leaf>().DetachLeaf();
                    LeanTween.delayedCall(1.6f, () =>
                    {
                        CheckIfAllLeavesAreDetached();
                    });
                }
            }
        }
    }
}
