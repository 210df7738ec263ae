using System;
using StandIn;
using UnityEngine;

namespace Host
{
    /// <summary>What a player does with the mouse to get a run going, for the start and the tests.</summary>
    public static class Play
    {
        /// <summary>From the main menu: New Game (confirming over an old save) and the 3 s loading screen.</summary>
        public static void NewGame()
        {
            Pointer.Click(GameObject.Find("NewGameButton"));
            GameObject confirm = GameObject.Find("ConfirmNewGame");
            if (confirm != null)
                Pointer.Click(confirm);
            Engine.RunUntil(() => Engine.ActiveScene.name == "Game" && GameManager.Instance != null && GameManager.Instance.day > 0, 5f);
            Engine.Step();
        }

        /// <summary>From the main menu: Settings, the tutorial toggle, back.</summary>
        public static void SetTutorial(bool on)
        {
            Pointer.Click(GameObject.Find("SettingsButton"));
            Engine.Step();
            var toggle = GameObject.Find("TutorialToggle").GetComponent<UnityEngine.UI.Toggle>();
            if (toggle.isOn != on)
                Pointer.Click(toggle.gameObject);
            Pointer.Click(GameObject.Find("SettingsBackButton"));
            Engine.Step();
        }

        /// <summary>From the main menu: Continue and the loading screen.</summary>
        public static void Continue()
        {
            Pointer.Click(GameObject.Find("ContinueButton"));
            Engine.RunUntil(() => Engine.ActiveScene.name == "Game" && GameManager.Instance != null && GameManager.Instance.day > 0, 5f);
            Engine.Step();
        }

        /// <summary>
        /// Straight into the game scene, as Continue would load it (a new game when the save folder holds no run),
        /// with the tutorial setting given; a new game's difficulty is chosen when one is given.
        /// </summary>
        public static void OpenShop(bool tutorial = false, string difficulty = "Normal")
        {
            Engine.LoadSceneNow("Game");
            Save.instance.PlayerPrefs.SetInt("TutorialToggle", tutorial ? 1 : 0);
            Engine.Step();
            if (difficulty != null && GameObject.Find("DifficultyModeSelectionPanel") != null)
                ChooseDifficulty(difficulty);
        }

        /// <summary>A new game's customization panel: keeps the sign and familiar as they are and continues.</summary>
        public static void ConfirmCustomization()
        {
            Pointer.Click(GameObject.Find("CustomizationContinueButton"));
            Engine.Run(0.5f);
        }

        /// <summary>Travels from the area on screen to another (shop, sanctuary, bazaar, crafting station, coven) through GameManager.SceneTransition, curtain and all.</summary>
        public static void GoTo(GameObject area)
        {
            GameManager m = GameManager.Instance;
            GameObject from = Array.Find(new[] { m.shopParent, m.sanctuaryParent, m.bazaarParent, m.craftingStationParent, m.covenParent }, a => a != null && a.activeSelf);
            m.SceneTransition(from, area);
            Engine.RunUntil(() => area.activeInHierarchy && m.sceneTransitionCurtain.GetComponent<CanvasGroup>().alpha == 0f, 3f);
        }

        /// <summary>A new game's difficulty panel: clicks the mode's button and waits for the panel to close.</summary>
        public static void ChooseDifficulty(string mode)
        {
            GameObject panel = GameObject.Find("DifficultyModeSelectionPanel");
            Pointer.Click(panel.transform.Find(mode).gameObject);
            Engine.RunUntil(() => !panel.activeSelf, 3f);
        }
    }
}
