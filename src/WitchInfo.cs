/*
 * Sets up a witch standing in a coven slot and keeps her familiarity level, stored in
 * GameManager.witchFamiliarityLevels and capped to 0..12. FillWitchInfo picks slot-dependent
 * icons, the alert object, the Spine skeleton and its offset, plus plain and localized texts.
 * Increase and Decrease change the level; CheckForUnlocks grants unlockables at levels 4, 8 and 12
 * and a wand at 4. Once every stored level is 12 or more, clicking the witch grants one random
 * ingredient, at most once per enable.
 */
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WitchInfo : MonoBehaviour, IPointerClickHandler
{
    public Witch witch;
    public int id;
    public string name;
    public Image witchImage;
    public string description;
    public string bonuses;
    public bool alreadyInteracted;
    public string localizedName;
    public string localizedDescription;
    public Sprite flippedWandIcon;
    public Sprite flippedTakeGiftIcon;
    /// <summary>
    /// Set by GrantRandomIngredient and reset in OnEnable, limiting the reward to one per enable.
    /// </summary>
    [SerializeField] private bool didGrantRewards;

    public List<SkeletonDataAsset> witchSkeletonDataAssets;
    public SkeletonGraphic witchSkeletonGraphic;

    public GameObject alertWitch;

    /// <summary>
    /// Reset on each enable, so a reused witch object starts with no interaction and no granted
    /// reward.
    /// </summary>
    private void OnEnable(){
        alreadyInteracted = false;
        didGrantRewards = false;
    }

    private void Start()
    {
        FillWitchInfo();
    }

    public void FillWitchInfo(){
        // The WitchSpawnPoint2 slot gets mirrored button icons and the right-hand alert; any other
        // slot uses the left-hand alert.
        if(transform.parent.name == "WitchSpawnPoint2"){
            transform.Find("Interactions").Find("WandOrderButton").GetComponent<Image>().sprite = flippedWandIcon;
            transform.Find("Interactions").Find("TakeGiftButton").GetComponent<Image>().sprite = flippedTakeGiftIcon;

            alertWitch = GameObject.Find("Coven").GetComponent<CovenManager>().alertRightWitch;
        }
        else{
            alertWitch = GameObject.Find("Coven").GetComponent<CovenManager>().alertLeftWitch;
        }

        id = witch.Id;
        name = witch.Name;
        witchImage.sprite = witch.CovenImage;

        // The display name becomes the key for the skeleton asset and offset: "Lunar Witch"
        // becomes "lunar_witch".
        string witchName = name.ToLower().Replace(" ", "_");
        // Takes the first asset whose name contains the key; if none matches, the asset is set to
        // null.
        witchSkeletonGraphic.skeletonDataAsset = witchSkeletonDataAssets.Where(skeleton => skeleton.name.Contains(witchName)).FirstOrDefault();

        // Passing true rebuilds the graphic so the newly assigned asset is shown.
        witchSkeletonGraphic.Initialize(true);
        
        // Per-witch local offsets; a name not listed here keeps the position it already had.
        if (witchName == "lunar_witch")
        {
            witchSkeletonGraphic.transform.localPosition = new Vector2(-57.5f, -112.5f);
        }

        if (witchName == "good_witch")
        {
            witchSkeletonGraphic.transform.localPosition = new Vector2(-25, -127.5f);
        }

        if (witchName == "bad_witch")
        {
            witchSkeletonGraphic.transform.localPosition = new Vector2(-40, -85f);
        }

        if (witchName == "wild_witch")
        {
            witchSkeletonGraphic.transform.localPosition = new Vector2(-65f, -95f);
        }

        if (witchName == "bookworm_witch")
        {
            witchSkeletonGraphic.transform.localPosition = new Vector2(-30, -112.5f);
        }

        if (witchName == "shaman")
        {
            witchSkeletonGraphic.transform.localPosition = new Vector2(-92.5f, -112.5f);
        }

        if (witchName == "mystic")
        {
            witchSkeletonGraphic.transform.localPosition = new Vector2(-65f, -87.5f);
        }

        if (witchName == "timekeeper")
        {
            witchSkeletonGraphic.transform.localPosition = new Vector2(-60f, -93.5f);
        }

        if (witchName == "solar_witch")
        {
            witchSkeletonGraphic.transform.localPosition = new Vector2(-40f, -70f);
        }

        if (witchName == "ritualist")
        {
            witchSkeletonGraphic.transform.localPosition = new Vector2(-50f, -87.5f);
        }

        if (witchName == "brewmistress")
        {
            witchSkeletonGraphic.transform.localPosition = new Vector2(-40f, -110f);
        }

        // The non-localized description gets the same punctuation clean-up as the localized one
        // below.
        description = witch.Description.Replace("/z", ",")
                                       .Replace("：", ":")
                                       .Replace("！", "!")
                                       .Replace("？", "?")
                                       .Replace("（", "(")
                                       .Replace("）", ")")
                                       .Replace("；", ";");

        // The field name is "Name" or "Description" plus the current language suffix; a missing
        // field makes GetValue throw on null.
        localizedName = (string)witch.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(witch);
        localizedDescription = ((string)witch.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(witch)).Replace("/z", ",")
                                                                   .Replace("：", ":")
                                                                   .Replace("！", "!")
                                                                   .Replace("？", "?")
                                                                   .Replace("（", "(")
                                                                   .Replace("）", ")")
                                                                   .Replace("；", ";");
    }

    public void IncreaseFamiliarityLevel(int value){
        // First throws if this witch's id has no entry in the dictionary.
        KeyValuePair<int, int> witchInfo = GameManager.Instance.witchFamiliarityLevels.First(x => x.Key == id);
        GameManager.Instance.witchFamiliarityLevels[witchInfo.Key] += value;
        
        // Capped at 12: level 10 plus 3 gives 13, stored as 12.
        if(GameManager.Instance.witchFamiliarityLevels[witchInfo.Key] >= 12)
        {
            GameManager.Instance.witchFamiliarityLevels[witchInfo.Key] = 12;
        }

        // Each id from 1002 to 1012 is checked on every call, whichever witch changed, so a maxed
        // witch's flag and achievement are set again on each later increase; a missing id throws
        // KeyNotFoundException.
        if(GameManager.Instance.witchFamiliarityLevels[1002] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithGoodWitch = true;
            SteamAchievementManager.Instance.Achieve("Achievement37");
        }

        if(GameManager.Instance.witchFamiliarityLevels[1003] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithBadWitch = true;
            SteamAchievementManager.Instance.Achieve("Achievement38");
        }

        if(GameManager.Instance.witchFamiliarityLevels[1004] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithWildWitch = true;
            SteamAchievementManager.Instance.Achieve("Achievement39");
        }

        if(GameManager.Instance.witchFamiliarityLevels[1005] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithShaman = true;
            SteamAchievementManager.Instance.Achieve("Achievement40");
        }

        if(GameManager.Instance.witchFamiliarityLevels[1006] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithMystic = true;
            SteamAchievementManager.Instance.Achieve("Achievement41");
        }

        if(GameManager.Instance.witchFamiliarityLevels[1007] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithLunarWitch = true;
            SteamAchievementManager.Instance.Achieve("Achievement42");
        }

        if(GameManager.Instance.witchFamiliarityLevels[1008] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithSolarWitch = true;
            SteamAchievementManager.Instance.Achieve("Achievement43");
        }

        if(GameManager.Instance.witchFamiliarityLevels[1009] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithBrewmistress = true;
            SteamAchievementManager.Instance.Achieve("Achievement44");
        }

        if(GameManager.Instance.witchFamiliarityLevels[1010] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithRitualist = true;
            SteamAchievementManager.Instance.Achieve("Achievement45");
        }

        if(GameManager.Instance.witchFamiliarityLevels[1011] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithTimekeeper = true;
            SteamAchievementManager.Instance.Achieve("Achievement46");
        }

        if(GameManager.Instance.witchFamiliarityLevels[1012] == 12)
        {
            GameManager.Instance.didMaximizeRelationWithBookwormWitch = true;
            SteamAchievementManager.Instance.Achieve("Achievement47");
        }

        // Checks every entry in the dictionary, whatever its id.
        if(GameManager.Instance.witchFamiliarityLevels.All(witch => witch.Value >= 12)){
            SteamAchievementManager.Instance.Achieve("Achievement50");
        }
    }

    public void DecreaseFamiliarityLevel(int value){
        KeyValuePair<int, int> witchInfo = GameManager.Instance.witchFamiliarityLevels.First(x => x.Key == id);
        GameManager.Instance.witchFamiliarityLevels[witchInfo.Key] -= value;
        
        // Floored at 0: level 1 minus 3 gives -2, stored as 0.
        if(GameManager.Instance.witchFamiliarityLevels[witchInfo.Key] <= 0)
        {
            GameManager.Instance.witchFamiliarityLevels[witchInfo.Key] = 0;
        }
    }

    public void UpdateTooltip(){
        // Builds the tooltip from localized text set in FillWitchInfo, so it needs FillWitchInfo
        // to have run first.
        GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" + localizedName + "</color> <sprite name=Wand><br>" 
                                                            + localizedDescription + "<br>"
                                                            + GameManager.Instance.witchFamiliarityLevels[id] + "/12 <sprite name=Charm>";
    }

    public void CheckForUnlocks(){
        KeyValuePair<int, int> witchInfo = GameManager.Instance.witchFamiliarityLevels.First(x => x.Key == id);
        string unlockableToAdd = string.Empty;

        // Thresholds add up: level 9 for witch 1005 unlocks 100501 and 100502 but not 100503;
        // UnlockUnlockable is called again on every check for ids already reached.
        if(witchInfo.Value >= 4){
            unlockableToAdd = id.ToString() + "01";
            UnlockablesManager.Instance.UnlockUnlockable(int.Parse(unlockableToAdd));

            // Each id from 1002 to 1012 adds its wand name once; the Contains check keeps repeated
            // checks from adding duplicates.
            switch (witch.Id){
                case 1002:
                    if(!GameManager.Instance.unlockedWands.Contains("Luminous Wand"))
                    {
                        GameManager.Instance.unlockedWands.Add("Luminous Wand");
                    }
                    break;
                case 1003:
                    if(!GameManager.Instance.unlockedWands.Contains("Void Wand"))
                    {
                        GameManager.Instance.unlockedWands.Add("Void Wand");
                    }
                    break;
                case 1004:
                    if(!GameManager.Instance.unlockedWands.Contains("Earthen Wand"))
                    {
                        GameManager.Instance.unlockedWands.Add("Earthen Wand");
                    }
                    break;
                case 1005:
                    if(!GameManager.Instance.unlockedWands.Contains("Elemental Wand"))
                    {
                        GameManager.Instance.unlockedWands.Add("Elemental Wand");
                    }
                    break;
                case 1006:
                    if(!GameManager.Instance.unlockedWands.Contains("Elder Wand"))
                    {
                        GameManager.Instance.unlockedWands.Add("Elder Wand");
                    }
                    break;
                case 1007:
                    if(!GameManager.Instance.unlockedWands.Contains("Lunar Wand"))
                    {
                        GameManager.Instance.unlockedWands.Add("Lunar Wand");
                    }
                    break;
                case 1008:
                    if(!GameManager.Instance.unlockedWands.Contains("Solar Wand"))
                    {
                        GameManager.Instance.unlockedWands.Add("Solar Wand");
                    }
                    break;
                case 1009:
                    if(!GameManager.Instance.unlockedWands.Contains("All-Purpose Wand"))
                    {
                        GameManager.Instance.unlockedWands.Add("All-Purpose Wand");
                    }
                    break;
                case 1010:
                    if(!GameManager.Instance.unlockedWands.Contains("Celestial Wand"))
                    {
                        GameManager.Instance.unlockedWands.Add("Celestial Wand");
                    }
                    break;
                case 1011:
                    if(!GameManager.Instance.unlockedWands.Contains("Clockwork Wand"))
                    {
                        GameManager.Instance.unlockedWands.Add("Clockwork Wand");
                    }
                    break;
                case 1012:
                    if(!GameManager.Instance.unlockedWands.Contains("Smart Wand"))
                    {
                        GameManager.Instance.unlockedWands.Add("Smart Wand");
                    }
                    break;
            }
        }

        if(witchInfo.Value >= 8){
            unlockableToAdd = id.ToString() + "02";
            UnlockablesManager.Instance.UnlockUnlockable(int.Parse(unlockableToAdd));
        }

        if(witchInfo.Value >= 12){
            unlockableToAdd = id.ToString() + "03";
            UnlockablesManager.Instance.UnlockUnlockable(int.Parse(unlockableToAdd));
        }
    }

    public void GrantRandomIngredient(){
        // Set before the animations so a later click on the same enabled witch grants nothing.
        didGrantRewards = true;

        // The alert fades out over 0.25 s and is then disabled.
        LeanTween.alphaCanvas(alertWitch.GetComponent<CanvasGroup>(), 0f, 0.25f).setOnComplete(() => {
            alertWitch.SetActive(false);
        });

        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("FamiliarHouse").GetComponent<AudioSource>());

        // Random.Range with integers excludes the upper bound, so any index from 0 to Count - 1
        // can be picked; an empty list gives index 0 and throws.
        Ingredient randomIngredient = GameManager.Instance.ingredients.ingredients[Random.Range(0, GameManager.Instance.ingredients.ingredients.Count)];
        // Spawned at this witch, then moved under Coven as its last child so it draws above the
        // slots while keeping its position.
        GameObject instantiatedRandomIngredient = Instantiate(GameManager.Instance.ingredientPrefab, transform);
        instantiatedRandomIngredient.GetComponent<CanvasGroup>().alpha = 0;

        instantiatedRandomIngredient.GetComponent<IngredientInfo>().ingredient = randomIngredient;
        instantiatedRandomIngredient.transform.SetParent(GameObject.Find("Coven").transform);
        instantiatedRandomIngredient.transform.SetAsLastSibling();

        LeanTween.alphaCanvas(instantiatedRandomIngredient.GetComponent<CanvasGroup>(), 1f, 0.5f);
        // Rises 2 world units while fading in over 0.5 s, then starts its floating animation.
        LeanTween.moveY(instantiatedRandomIngredient, transform.position.y + 2f, 0.5f).setOnComplete(() => {
            instantiatedRandomIngredient.GetComponent<IngredientInfo>().PlayFloatingAnimation();
        });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The reward needs every stored familiarity level at 12 or more and no reward since this
        // witch was last enabled.
        if(GameManager.Instance.witchFamiliarityLevels.All(witch => witch.Value >= 12) 
            && !didGrantRewards)
        {
            GrantRandomIngredient();
        }
    }
}
