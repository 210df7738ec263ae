/*
 * Represents one sanctuary farming plot and keeps its sprite, color, children and tooltip in step
 * with its seed, watering, lock and demo state. OnEnable resolves localized texts by reflection
 * and advances growth by one day when the sanctuary is revisited on a new day. It then rebuilds
 * the tooltip in a fixed order where later checks override earlier ones: watering status, bloomed
 * ingredient, locked price, and demo unavailability last. Clicking an empty unlocked plot records
 * it in the parent FarmingManager and opens the seed panel. Clicking a locked plot opens a
 * confirmation panel whose FarmingPatchConfirmButton performs the unlock.
 */
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class FarmingPatch : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] private GameObject seedSelectionPanelPrefab;

    /// <summary>
    /// 0 means nothing is planted. Any other value is an ingredient id looked up in
    /// GameManager.Instance.ingredients.
    /// </summary>
    public int plantedSeedId;
    /// <summary>
    /// Growth days remaining. OnEnable lowers it by one on a new day if the patch was watered; 0
    /// with a seed planted means the ingredient is ready.
    /// </summary>
    public int daysLeftToBloom;
    public bool isWatered;

    public Sprite farmingPatchNotPlanted;
    public Sprite farmingPatchPlanted;
    public Sprite farmingPatchWatered;

    public Color farmingPatchHoveredColor;
    public Color farmingPatchLockedColor;

    private UITextWithVariable uiTextPlantedX;
    private UITextWithVariable uiTextPlantedNone;
    private UITextWithVariable uiTextDaysLeftToBloom;
    private UITextWithVariable uiTextNotWatered;
    private UITextWithVariable uiTextWatered;
    private UITextWithVariable uiTextLockedPatch;
    private UITextWithVariable uiTextPatchNotAvailableInDemo;

    /// <summary>
    /// Filled in OnEnable for the current language. Tooltips built later, including in
    /// UpdateTooltipMessage, reuse these cached strings instead of looking them up again.
    /// </summary>
    [HideInInspector] public string localizedPlantedSeedName;
    [HideInInspector] public string localizedTextPlantedX;
    [HideInInspector] public string localizedTextPlantedNone;
    [HideInInspector] public string localizedTextDaysLeftToBloom;
    [HideInInspector] public string localizedTextNotWatered;
    [HideInInspector] public string localizedTextWatered;
    [HideInInspector] public string localizedTextLockedPatch;
    [HideInInspector] public string localizedTextPatchNotAvailableInDemo;

    public bool isLocked;

    public bool isAvailableInDemo;

    /// <summary>
    /// Activated when the seed panel opens, and given that panel as its currentPanel.
    /// </summary>
    public GameObject clickDetectorPanel;

    private void OnEnable()
    {
        // The ingredient's localized name is read by reflection from the field "Name" plus the
        // language suffix, so the ingredient type needs such a field for the current suffix. Id 0
        // gives "None".
        localizedPlantedSeedName = plantedSeedId == 0 ? "None" :
            (string)GameManager.Instance.ingredients.GetIngredientById(plantedSeedId).GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(GameManager.Instance.ingredients.GetIngredientById(plantedSeedId));
        // Texts are looked up by their English source string, where $ marks the value placeholder.
        // The localized variant is then read from the "Text" plus suffix field.
        uiTextPlantedX = GameManager.Instance.uiTexts.GetUITextWithVariableByText("Planted: $");
        uiTextPlantedNone = GameManager.Instance.uiTexts.GetUITextWithVariableByText("Planted: None");
        uiTextDaysLeftToBloom = GameManager.Instance.uiTexts.GetUITextWithVariableByText("Days left to bloom: $");
        uiTextNotWatered = GameManager.Instance.uiTexts.GetUITextWithVariableByText("Not Watered");
        uiTextWatered = GameManager.Instance.uiTexts.GetUITextWithVariableByText("Watered");
        uiTextLockedPatch = GameManager.Instance.uiTexts.GetUITextWithVariableByText("Unlock this patch for $ Coins");
        uiTextPatchNotAvailableInDemo = GameManager.Instance.uiTexts.GetUITextWithVariableByText("This patch is not available in demo");

        localizedTextPlantedX = (string)uiTextPlantedX.GetType().GetField("Text" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(uiTextPlantedX);
        localizedTextPlantedNone = (string)uiTextPlantedNone.GetType().GetField("Text" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(uiTextPlantedNone);
        localizedTextDaysLeftToBloom = (string)uiTextDaysLeftToBloom.GetType().GetField("Text" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(uiTextDaysLeftToBloom);
        localizedTextNotWatered = (string)uiTextNotWatered.GetType().GetField("Text" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(uiTextNotWatered);
        localizedTextWatered = (string)uiTextWatered.GetType().GetField("Text" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(uiTextWatered);
        localizedTextLockedPatch = (string)uiTextLockedPatch.GetType().GetField("Text" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(uiTextLockedPatch);
        localizedTextPatchNotAvailableInDemo = (string)uiTextPatchNotAvailableInDemo.GetType().GetField("Text" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(uiTextPatchNotAvailableInDemo);

        if (plantedSeedId == 0)
        {
            // The Replace chain turns "/z" into a comma and turns full-width colon, exclamation
            // mark, question mark, parentheses and semicolon into their ASCII forms. The same
            // chain is applied to most tooltip texts below.
            GetComponent<ReactToPointer>().TooltipMessage = localizedTextPlantedNone.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }
        else
        {
            GetComponent<ReactToPointer>().TooltipMessage = localizedTextPlantedX.Replace("$", localizedPlantedSeedName).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        } 

        // Growth advances a day only if the patch was watered and the sanctuary was last visited
        // on a different day. For example, a watered plot with 3 days left becomes 2 days left and
        // unwatered, so it needs water again.
        if (daysLeftToBloom != 0 && isWatered)
        {
            if (GameManager.Instance.sanctuaryLastInteractedDay != GameManager.Instance.day)
            {
                daysLeftToBloom -= 1;
                isWatered = false;

                GetComponent<Image>().sprite = farmingPatchPlanted;
                GetComponent<ReactToPointer>().TooltipMessage = localizedTextPlantedX.Replace("$", localizedPlantedSeedName).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";")
                    + "<br>" + localizedTextDaysLeftToBloom.Replace("$", daysLeftToBloom.ToString()).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";")
                    + "<br><color=#DC143C>" + localizedTextNotWatered + "</color>";
            }
            else
            {
                GetComponent<ReactToPointer>().TooltipMessage = localizedTextPlantedX.Replace("$", localizedPlantedSeedName).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";")
                    + "<br>" + localizedTextDaysLeftToBloom.Replace("$", daysLeftToBloom.ToString()).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";")
                    + "<br><color=#0E87CC>" + localizedTextWatered + "</color>";
            }
        }

        // Also matches the patch just unwatered above and planted patches never watered, giving
        // both the red Not Watered tooltip. A bloomed patch matches too, but its tooltip is
        // cleared further down.
        if (plantedSeedId != 0 && isWatered == false)
        {
            GetComponent<Image>().sprite = farmingPatchPlanted;
            GetComponent<ReactToPointer>().TooltipMessage = localizedTextPlantedX.Replace("$", localizedPlantedSeedName).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";")
                + "<br>" + localizedTextDaysLeftToBloom.Replace("$", daysLeftToBloom.ToString()).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";")
                + "<br><color=#DC143C>" + localizedTextNotWatered + "</color>";
        }

        // Removes previously spawned children, such as a ready ingredient, but keeps the lock
        // overlay. Destroy takes effect at the end of the frame, so the removed children still
        // count in the childCount checks below.
        if (transform.childCount != 0)
        {
            foreach (Transform child in transform)
            {
                if (!child.name.Contains("LockedFarmingPatch"))
                {
                    Destroy(child.gameObject);
                }
            }
        }

        // Ready to harvest: a floating 60×60 ingredient is spawned on the patch and the tooltip is
        // emptied.
        if (plantedSeedId != 0 && daysLeftToBloom == 0)
        {
            GameObject ingredientInstance = Instantiate(GameManager.Instance.ingredientPrefab, transform);
            ingredientInstance.GetComponent<IngredientInfo>().ingredient = GameManager.Instance.ingredients.GetIngredientById(plantedSeedId);
            ingredientInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 60);
            ingredientInstance.GetComponent<IngredientInfo>().PlayFloatingAnimation();

            GetComponent<ReactToPointer>().TooltipMessage = string.Empty;
        }

        if (isLocked)
        {
            GetComponent<Image>().color = farmingPatchLockedColor;
            // The lock overlay is added only when the patch has no children at all.
            if (transform.childCount == 0)
            {
                Instantiate(GameManager.Instance.lockedFarmingPatchPrefab, transform);
            }

            List<GameObject> farmingPatches = GameObject.FindGameObjectsWithTag("FarmingPatch").ToList<GameObject>();
            int numOfLockedPatches = farmingPatches.Where(patch => patch.GetComponent<FarmingPatch>().isLocked).Count();

            // The price is (6 - locked + 1) * 40, counted over all objects tagged FarmingPatch.
            // For example, 4 locked patches make the next unlock cost 120, and 6 locked make it
            // cost 40.
            GetComponent<ReactToPointer>().TooltipMessage = localizedTextLockedPatch.Replace("$", ((((6 - numOfLockedPatches + 1) * 40)).ToString())).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        }

        // Checked last, so demo unavailability overrides every tooltip and color set above. This
        // message does not go through the Replace chain.
        if(isAvailableInDemo == false)
        {
            GetComponent<Image>().color = farmingPatchLockedColor;
            if (transform.childCount == 0)
            {
                Instantiate(GameManager.Instance.lockedFarmingPatchPrefab, transform);
            }

            GetComponent<ReactToPointer>().TooltipMessage = localizedTextPatchNotAvailableInDemo;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // An empty plot opens seed selection only when no seed or confirmation panel is already
        // open and the plot is unlocked and allowed in the demo.
        if (GameObject.Find("SeedSelectionPanel(Clone)") == null && GameObject.Find("FarmingPatchConfirmationPanel(Clone)") == null
            && plantedSeedId == 0 && isLocked == false && isAvailableInDemo == true)
        {
            // Any on-screen Arrow is faded out once a plot is chosen.
            if (GameObject.Find("Arrow(Clone)") != null)
            {
                GameObject.Find("Arrow(Clone)").GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
            }

            // Records this plot in the FarmingManager on the direct parent transform.
            transform.parent.GetComponent<FarmingManager>().selectedFarmingPatch = gameObject;
            GetComponent<Image>().color = Color.white;
            // Build mode is checked inside OpenSeedSelectionPanel. So in build mode the plot is
            // still recorded and the sound plays, but no panel opens.
            OpenSeedSelectionPanel();
            GameAudioManager.instance.Play("Dirt");
        }
        // A separate if, not an else: a locked plot fails the first test, so at most one branch
        // runs per click.
        if (isLocked && isAvailableInDemo == true && GameObject.Find("FarmingPatchConfirmationPanel(Clone)") == null
            && GameObject.Find("SeedSelectionPanel(Clone)") == null && !GameManager.Instance.isBuildModeOn)
        {
            List<GameObject> farmingPatches = GameObject.FindGameObjectsWithTag("FarmingPatch").ToList<GameObject>();
            int numOfLockedPatches = farmingPatches.Where(patch => patch.GetComponent<FarmingPatch>().isLocked).Count();
            // Uses the same price formula as the tooltip. If gold is short, the click does
            // nothing.
            if (((6 - numOfLockedPatches + 1) * 40) <= GameManager.Instance.goldAmount)
            {
                // Spawned at a world offset from the plot, then moved under Sanctuary while
                // keeping its world position. Its scale is reset to 1 after reparenting.
                GameObject farmingPatchConfirmPanelInstance = Instantiate(GameManager.Instance.farmingPatchConfirmPanelPrefab, transform.position + new Vector3(-0.2f, 1.0f, 0f), Quaternion.identity);
                farmingPatchConfirmPanelInstance.GetComponent<CanvasGroup>().alpha = 0;
                LeanTween.alphaCanvas(farmingPatchConfirmPanelInstance.GetComponent<CanvasGroup>(), 1.0f, 0.25f);
                farmingPatchConfirmPanelInstance.transform.SetParent(GameObject.Find("Sanctuary").transform);
                farmingPatchConfirmPanelInstance.transform.localScale = Vector3.one;
                // Tells the button on the panel's first child which patch to unlock.
                farmingPatchConfirmPanelInstance.transform.GetChild(0).GetComponent<FarmingPatchConfirmButton>().farmingPatch = gameObject;
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The hover tint applies only to plots that can be clicked to plant, and not while the
        // seed panel is open, so the selected plot stays white.
        if (GameObject.Find("SeedSelectionPanel(Clone)") == null && plantedSeedId == 0 && isLocked == false && isAvailableInDemo == true)
        {
            GetComponent<Image>().color = farmingPatchHoveredColor;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (GameObject.Find("SeedSelectionPanel(Clone)") == null && plantedSeedId == 0 && isLocked == false && isAvailableInDemo == true)
        {
            GetComponent<Image>().color = Color.white;
        }
    }

    private void OpenSeedSelectionPanel()
    {
        // Only one seed panel exists at a time, and none opens in build mode. It fades in over
        // 0.25 s and is drawn above its siblings.
        if (GameObject.Find("SeedSelectionPanel(Clone)") == null && !GameManager.Instance.isBuildModeOn)
        {
            GameObject seedSelectionPanelInstance = Instantiate(seedSelectionPanelPrefab, GameObject.Find("Sanctuary").transform);
            clickDetectorPanel.SetActive(true);
            clickDetectorPanel.GetComponent<ClickDetectorPanel>().currentPanel = seedSelectionPanelInstance;
            seedSelectionPanelInstance.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.alphaCanvas(seedSelectionPanelInstance.GetComponent<CanvasGroup>(), 1.0f, 0.25f);
            seedSelectionPanelInstance.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Called on every patch after an unlock so locked tooltips show the new price. Planted,
    /// unlocked patches keep their current tooltip.
    /// </summary>
    public void UpdateTooltipMessage()
    {
        if (isLocked)
        {
            List<GameObject> farmingPatches = GameObject.FindGameObjectsWithTag("FarmingPatch").ToList<GameObject>();
            int numOfLockedPatches = farmingPatches.Where(patch => patch.GetComponent<FarmingPatch>().isLocked).Count();

            GetComponent<ReactToPointer>().TooltipMessage = localizedTextLockedPatch.Replace("$", ((((6 - numOfLockedPatches + 1) * 40)).ToString())).Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            // Returning here skips the demo check, so a locked patch shows its price even when it
            // is unavailable in the demo.
            return;
        }
        else
        {
            if (plantedSeedId == 0)
            {
                GetComponent<ReactToPointer>().TooltipMessage = localizedTextPlantedNone.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
            }
        }
        if (isAvailableInDemo == false)
        {
            GetComponent<ReactToPointer>().TooltipMessage = localizedTextPatchNotAvailableInDemo;
        }
    }
}
