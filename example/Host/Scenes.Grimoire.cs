/*
 * Builds the station's grimoire, the prefabs it and GameManager instantiate for recipes, customers
 * and achievements, and the coven's quest board. Grimoire reuses a "Grimoire" or
 * "ClickDetectorPanel" object already under the station, or creates one if none exists. QuestBoard
 * reaches the coven's detector the same way, so each area keeps a single click catcher. The book
 * holds a prefab built by GrimoirePanel, whose bookmarks call GrimoirePanel and
 * GrimoirePanelRecipeLister methods through persistent listeners named by string.
 */
using System.Collections.Generic;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>The station's grimoire (recipe, customer, achievement and statistics pages) and the coven's quest board.</summary>
    public static partial class Scenes
    {
        static partial void Grimoire(GameRefs g)
        {
            GameManager m = g.Manager;
            // Returns the station's existing detector if there is one, so any builder calling it
            // gets the same object.
            GameObject stationClickDetector = ClickDetector(g.Station);
            // Transform.Find returns null when there is no such child, and the ?? then creates the
            // book under the station.
            GameObject book = g.Station.transform.Find("Grimoire")?.gameObject ?? Panel("Grimoire", g.Station);
            book.Add<HoverAnimation>();
            // Add returns the new component, so Set stores the panel prefab on the grimoire
            // itself.
            book.Add<global::Grimoire>(b => b.clickDetector = stationClickDetector).Set("grimoirePanelPrefab", GrimoirePanel());

            // One Plus prefab is shared by the recipe prefab and the list element prefab.
            GameObject plus = Prefab("Plus", p => p.Add<Image>());
            m.grimoireRecipePrefab = Prefab("GrimoireRecipe", p =>
            {
                p.Add<GrimoireRecipeInfo>(r =>
                {
                    r.recipeNameText = Text("RecipeName", p);
                    r.recipeImage = Go("RecipeImage", p).Add<Image>();
                    r.plusPrefab = plus;
                });
                // Nested Go calls create RecipeInfo under the prefab and an empty Ingredients
                // container under RecipeInfo.
                Go("Ingredients", Go("RecipeInfo", p));
            });
            m.grimoireRecipeListElementPrefab = Prefab("GrimoireRecipeListElement", p =>
            {
                // The locked mark starts hidden on each list element.
                Panel("LockedMark", p, false);
                p.Add<Image>();
                p.Add<ReactToPointer>();
                p.Add<GrimoireRecipeListElementInfo>(r =>
                {
                    r.recipeImage = Go("RecipeImage", p).Add<Image>();
                    r.plusPrefab = plus;
                });
            });
            m.grimoireCustomerListElementPrefab = Prefab("GrimoireCustomerListElement", p =>
            {
                p.Add<Image>();
                p.Add<ReactToPointer>();
                p.Add<GrimoireCustomerInfo>(c => c.customerImage = Go("CustomerImage", p).Add<Image>());
            });
            m.achievementPrefab = Prefab("Achievement", p => p.Add<AchievementInfo>(a =>
            {
                a.achievementImage = Go("AchievementImage", p).Add<Image>();
                a.achievementNameText = Text("AchievementName", p);
                a.achievementDescriptionText = Text("AchievementDescription", p);
            }));

            QuestBoard(g);
        }

        /// <summary>A full-screen catcher that closes the panel it was given when clicked outside it ("ClickDetectorPanel", hidden).</summary>
        static GameObject ClickDetector(GameObject area)
        {
            // Transform.Find with a plain name searches only direct children, so a detector nested
            // deeper is not found and a new one is created.
            Transform existing = area.transform.Find("ClickDetectorPanel");
            if (existing != null)
                return existing.gameObject;
            GameObject detector = Panel("ClickDetectorPanel", area, false);
            detector.Add<ClickDetectorPanel>();
            return detector;
        }

        /// <summary>
        /// The grimoire: the book's pages (Recipes, Achievements, Statistics) under GrimoirePanel, and the recipe
        /// lister "GrimoirePanel" with its bookmarks, list and detail pages; its close button closes the whole book.
        /// </summary>
        static GameObject GrimoirePanel() => Prefab("GrimoirePanelNEW", p =>
        {
            // The prefab root gets a CanvasGroup; the three pages live under Pages, and the lister
            // under the inner "GrimoirePanel".
            p.Add<CanvasGroup>();
            GameObject pages = Go("Pages", p);
            GameObject recipes = Go("RecipesPanel", pages);
            // Only the recipes page starts active; the achievements and statistics pages are
            // hidden.
            GameObject achievements = Go("AchievementsPanel", pages, false);
            GameObject statistics = Go("StatisticsPanel", pages, false);
            p.Add<global::GrimoirePanel>(b =>
            {
                b.panelsParent = pages.transform;
                b.recipesContent = Go("RecipesContent", recipes).transform;
                b.achievementsContent = Go("AchievementsContent", achievements).transform;
                b.scrollView = recipes.Add<ScrollRect>();
                // Each statistic gets a text named after it, stored in the field named stat +
                // "Text"; for example, "plantsGrown" fills plantsGrownText, for thirteen texts in
                // all.
                foreach (string stat in new[] { "thievesHexed", "fortunesTold", "ordersDelivered", "focusRitualsPerformed", "powerRitualsPerformed",
                    "abundanceRitualsPerformed", "chaosRitualsPerformed", "orderRitualsPerformed", "crystalsMined", "odditiesFound", "plantsGrown",
                    "stainsCleaned", "familiarsFed" })
                    b.Set(stat + "Text", (TMP_Text)Text(stat, statistics));
            });
            // Each bookmark calls OpenPanel with its page name as the string argument;
            // GetComponent finds the GrimoirePanel component added just above.
            foreach (string page in new[] { "Recipes", "Achievements", "Statistics" })
                Button(page + "Bookmark", p).onClick.AddPersistentListener(p.GetComponent<global::GrimoirePanel>(), "OpenPanel", page);

            // This inner panel's name differs from the prefab root's "GrimoirePanelNEW", and it
            // holds the close button and the recipe lister.
            GameObject book = Panel("GrimoirePanel", p);
            CloseButton close = book.Add<CloseButton>();
            // The close button calls ClosePanel on the CloseButton component on this inner panel.
            Button("CloseButton", book, close, nameof(CloseButton.ClosePanel));
            GameObject recipeDetails = Go("GrimoireRecipeDetails", book, false);
            GameObject customerDetails = Go("GrimoireCustomerDetails", book, false);
            GrimoirePanelRecipeLister lister = book.Add<GrimoirePanelRecipeLister>(l =>
            {
                l.recipesContent = Go("RecipeListContent", book).transform;
                l.grimoireRecipeDetails = recipeDetails;
                l.grimoireCustomerDetails = customerDetails;
                l.grimoireRecipeDetailsRecipeNameText = Text("RecipeName", recipeDetails);
                l.grimoireRecipeDetailsRecipeImage = Go("RecipeImage", recipeDetails).Add<Image>();
                l.grimoireRecipeDetailsRecipeDescriptionText = Text("RecipeDescription", recipeDetails);
                l.grimoireRecipeDetailsUnlockTipText = Text("UnlockTip", recipeDetails);
                l.grimoireRecipeDetailsIngredients = Go("Ingredients", recipeDetails).transform;
                l.grimoireRecipeDetailsUnlockTipPotion = Go("UnlockTipPotion", recipeDetails, false);
                l.grimoireRecipeDetailsUnlockTipWand = Go("UnlockTipWand", recipeDetails, false);
                l.grimoireCustomerDetailsCustomerNameText = Text("CustomerName", customerDetails);
                l.grimoireCustomerDetailsCustomerImage = Go("CustomerImage", customerDetails).Add<Image>();
                l.grimoireCustomerDetailsCustomerDescriptionText = Text("CustomerDescription", customerDetails);
                // The Notes object starts hidden.
                l.cleosNotes = Go("Notes", book, false);
            });
            // Six bookmarks, one per tab, each wired to the lister.
            foreach (string tab in new[] { "Potion", "Wand", "Charm", "Curse", "Customers", "SpecialCustomers" })
            {
                Button bookmark = Button(tab + "Bookmark", book);
                // The field name is the tab with its first letter lowered, plus "Button"; for
                // example, "SpecialCustomers" gives "specialCustomersButton".
                lister.Set(char.ToLowerInvariant(tab[0]) + tab.Substring(1) + "Button", bookmark);
                // The bookmark's field gets the inner book GameObject, not the lister component.
                GrimoirePanelBookmarkButton b = bookmark.gameObject.Add<GrimoirePanelBookmarkButton>(x => x.grimoirePanelRecipeLister = book);
                bookmark.onClick.AddPersistentListener(b, nameof(GrimoirePanelBookmarkButton.GrimoirePanelBookmarkButtonOnClick));
            }
        });

        /// <summary>The coven's quest board: the list panel, one QuestInfo row per quest, claim buttons.</summary>
        static void QuestBoard(GameRefs g)
        {
            GameManager m = g.Manager;
            // Puts the quest board and its alert on the coven, and builds the board's list panel
            // prefab and GameManager's per-quest prefab.
            m.completedQuestSprite = Art("completed_quest");
            m.alertQuestBoard = Panel("AlertQuestBoard", g.Coven);
            GameObject board = Panel("QuestBoard", g.Coven);
            board.Add<HoverAnimation>();
            // ClickDetector(g.Coven) returns the coven's existing detector if there is one, so the
            // board shares it.
            board.Add<global::QuestBoard>(q => q.clickDetectorPanel = ClickDetector(g.Coven)).Set("questListPanelPrefab", Prefab("QuestListPanel", p =>
            {
                p.Add<CanvasGroup>();
                p.Add<QuestListPanel>(l => l.content = Go("Content", p).transform);
            }));
            m.questPrefab = Prefab("Quest", p =>
            {
                // QuestInfo is added first so its fields can be filled directly as each child is
                // created.
                QuestInfo info = p.Add<QuestInfo>();
                info.questImage = Go("QuestImage", p).Add<Image>();
                info.questNameText = Text("QuestName", p);
                info.questDescriptionText = Text("QuestDescription", p);
                info.questRewardImage = Go("RewardImage", p).Add<Image>();
                info.questRewardAmountText = Text("RewardAmount", p);
                // The reward sprites are in index order: gold, reputation, gift.
                info.questRewardImages = new List<Sprite> { Art("reward_gold"), Art("reward_reputation"), Art("reward_gift") };
                info.completionProgress = Go("CompletionProgress", p).Add<Image>();
                // The claim button starts hidden and calls GrantReward on this quest's QuestInfo.
                info.claimButton = Button("ClaimButton", p, info, nameof(QuestInfo.GrantReward), false).gameObject;
                info.questCompletedOverlay = Panel("QuestCompletedOverlay", p, false);
            });
        }
    }
}
