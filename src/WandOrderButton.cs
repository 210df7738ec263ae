/*
 * Gates and runs a coven wand order for the witch whose WitchInfo sits on this button's
 * grandparent. Start disables the button and sets a tooltip when that witch's familiarity level is
 * below 4. OrderWand runs only while alreadyInteracted is false. It records the slot and
 * interaction on the Coven's CovenManager and shows a chat message with a random localized wand
 * line, the witch's animated skeleton and a hello sound. It then spawns a coven recipe order with
 * a randomized deadline and gold offer, and hides the button's parent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WandOrderButton : MonoBehaviour
{
    void Start()
    {
        // The familiarity list is indexed directly by the witch id, so it must hold an entry for
        // every id a slot can carry; levels 0 to 3 lock the button.
        if (GameManager.Instance.witchFamiliarityLevels[transform.parent.parent.GetComponent<WitchInfo>().id] < 4)
        {
            GetComponent<Button>().interactable = false;
            GetComponent<TwoPm.TooltipDemo.ReactToPointer>().TooltipMessage =
                "Raise your Relationship with this Witch to take a Wand order!";
        }
    }
    public void OrderWand()
    {
        if (!transform.parent.parent.GetComponent<WitchInfo>().alreadyInteracted)
        {
            // The slot stored is the great-grandparent, one level above the object holding
            // WitchInfo.
            GameObject.Find("Coven").GetComponent<CovenManager>().interactedWitchSlot = transform.parent.parent.parent;
            GameObject.Find("Coven").GetComponent<CovenManager>().selectedInteraction = "Order";

            // This witch's Wand lines are filtered twice, once for the list and once for its
            // count. Random.Range with ints excludes its upper bound, so with 3 matching lines it
            // picks index 0, 1 or 2.
            var witchLine = GameManager.Instance.witchLines.witchLines
                .Where(line => line.WitchId == transform.parent.parent.GetComponent<WitchInfo>().id && line.MessageType == "Wand")
                .ToList()[Random.Range(0, GameManager.Instance.witchLines.witchLines.Where(line => line.WitchId == transform.parent.parent.GetComponent<WitchInfo>().id && line.MessageType == "Wand").ToList().Count)];

            // The text is read by reflection from a field named Message plus the suffix for the
            // current language, so the line type needs a field for every suffix the manager can
            // return.
            var chosenMessage = (string)witchLine.GetType().GetField("Message" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(witchLine);

            var witchChatMessageInfo = Instantiate(GameManager.Instance.witchChatMessageInfoPrefab, GameObject.Find("Coven").transform);
            // The message starts transparent and fades in over 0.25 seconds, and the hello sound
            // waits until the fade ends.
            witchChatMessageInfo.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.alphaCanvas(witchChatMessageInfo.GetComponent<CanvasGroup>(), 1, 0.25f).setOnComplete(() =>
            {
                // Sound clips are matched by containment of the lowercased name with spaces
                // removed, so a name of Good Witch would look for goodwitch.
                string witchName = transform.parent.parent.GetComponent<WitchInfo>().name.ToLower().Replace(" ", "");
                var witchHelloSounds = GameManager.Instance.witchHelloSounds.Where(sound => sound.name.Contains(witchName)).ToList();
                GameAudioManager.instance.Play(witchHelloSounds[Random.Range(0, witchHelloSounds.Count)]);
            });
            witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().witchNameText.text = transform.parent.parent.GetComponent<WitchInfo>().localizedName;
            // This key comes from the sitting sprite's name instead, lowercased with _sitting
            // stripped. It picks both the skeleton asset, by containment, and the x offset below;
            // names outside the seven listed keep the prefab's position.
            var witchName2 = transform.parent.parent.GetComponent<Image>().sprite.name.ToLower().Replace("_sitting", "");
            witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.skeletonDataAsset = witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().witchSkeletonDataAssets.Where(skeleton => skeleton.name.Contains(witchName2)).FirstOrDefault();
            witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.Initialize(true);
            if (witchName2 == "lunar_witch")
            {
                witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-30f, 0);
            } 
            if (witchName2 == "good_witch")
            {
                witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-60f, 0f);
            }
            if (witchName2 == "bookworm_witch")
            {
                witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-70f, 0f);
            }
            if (witchName2 == "shaman")
            {
                witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-57.5f, 0f);
            }
            if (witchName2 == "mystic")
            {
                witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-40f, 0f);
            }
            if (witchName2 == "timekeeper")
            {
                witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-30f, 0f);
            }
            if (witchName2 == "solar_witch")
            {
                witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().witchSkeletonGraphic.transform.localPosition = new Vector2(-75f, 0);
            }

            // Turns /z into a comma and full-width punctuation into its ASCII form before display.
            witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().witchMessageText.text = chosenMessage
                .Replace("/z", ",")
                .Replace("：", ":")
                .Replace("！", "!")
                .Replace("？", "?")
                .Replace("（", "(")
                .Replace("）", ")")
                .Replace("；", ";");

            var recipe = Instantiate(GameManager.Instance.recipePrefab, witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().orderSpawnPoint);
            recipe.transform.SetParent(witchChatMessageInfo.GetComponent<WitchChatMessageInfo>().orderSpawnPoint);
            recipe.GetComponent<CanvasGroup>().alpha = 0;

            // Each listed witch id maps to a fixed wand recipe id; any other id leaves 0 for the
            // lookup.
            int recipeId = 0;
            if (transform.parent.parent.GetComponent<WitchInfo>().id == 1002)
            {
                recipeId = 4026;
            }
            if (transform.parent.parent.GetComponent<WitchInfo>().id == 1003)
            {
                recipeId = 4025;
            }
            if (transform.parent.parent.GetComponent<WitchInfo>().id == 1004)
            {
                recipeId = 4029;
            }
            if (transform.parent.parent.GetComponent<WitchInfo>().id == 1005)
            {
                recipeId = 4042;
            }
            if (transform.parent.parent.GetComponent<WitchInfo>().id == 1006)
            {
                recipeId = 4027;
            }
            if (transform.parent.parent.GetComponent<WitchInfo>().id == 1007)
            {
                recipeId = 4023;
            }
            if (transform.parent.parent.GetComponent<WitchInfo>().id == 1008)
            {
                recipeId = 4024;
            }
            if (transform.parent.parent.GetComponent<WitchInfo>().id == 1009)
            {
                recipeId = 4040;
            }
            if (transform.parent.parent.GetComponent<WitchInfo>().id == 1010)
            {
                recipeId = 4044;
            }
            if (transform.parent.parent.GetComponent<WitchInfo>().id == 1011)
            {
                recipeId = 4043;
            }
            if (transform.parent.parent.GetComponent<WitchInfo>().id == 1012)
            {
                recipeId = 4041;
            }

            recipe.GetComponent<RecipeInfo>().recipe = GameManager.Instance.recipes.GetRecipeById(recipeId);

            // Random.Range(-1, 4) yields -1 to 3, so a recipe with MaxIngredientTier 2 gets 1 to 5
            // days. Results below 1 are raised to 1.
            int daysLeft = (recipe.GetComponent<RecipeInfo>().recipe.MaxIngredientTier + Random.Range(-1, 4));
            recipe.GetComponent<RecipeInfo>().daysLeft = daysLeft >= 1 ? daysLeft : 1;
            // The float Random.Range includes both ends, so a 50 gold ingredient total offers 40
            // to 100 before truncation, and the current day number is then added.
            recipe.GetComponent<RecipeInfo>().goldOffered = (int)(recipe.GetComponent<RecipeInfo>().recipe.TotalIngredientPrice * Random.Range(0.8f, 2f));
            recipe.GetComponent<RecipeInfo>().goldOffered += GameManager.Instance.day;
            recipe.GetComponent<RecipeInfo>().orderedBy = transform.parent.parent.GetComponent<WitchInfo>().witch.Name.ToLower().Replace(" ", "_");
            // The accepted count is incremented before being read, so the first order gets id 1.
            GameManager.Instance.numOfOrdersAccepted++;
            recipe.GetComponent<RecipeInfo>().uniqueOrderId = GameManager.Instance.numOfOrdersAccepted;
            recipe.GetComponent<RecipeInfo>().isCovenOrder = true;
            LeanTween.alphaCanvas(recipe.GetComponent<CanvasGroup>(), 1, 0.5f).setEaseInCubic();

            // Deactivating the parent hides this button together with everything else under that
            // parent once the order is placed.
            transform.parent.gameObject.SetActive(false);
        }
    }
}
