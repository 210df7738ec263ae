/*
 * Drives the main and pause menus. A single Menu instance shows one screen at a time from Screens
 * by panel id, routes controller actions from its own PlayerControls to panel-specific handlers,
 * and starts scene loads after a short realtime delay. While it is enabled the UI action map is
 * on, the Player map is off, and ControlSystem raycasts through this menu's GraphicRaycaster;
 * disabling hands both back to the game canvas. Save state decides whether Continue is offered,
 * whether New Game warns first, and what giving up or finishing resets.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Cinemachine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.InputSystem;
using TwoPm.TooltipDemo;
using TMPro;
using AYellowpaper.SerializedCollections;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Re-shown when the pause menu closes, and given the raycaster back on disable.
    /// </summary>
    [SerializeField] GameObject GameCanvas;
    [SerializeField] GameObject Background;
    private ControlSystem Control;
    [SerializeField] Sprite[] PlanetBackgrounds;

    /// <summary>
    /// Indexed by panel id in OpenPanel, so every id passed there must be a valid index.
    /// </summary>
    [SerializeField] GameObject[] Screens;

    [SerializeField] Button DefaultSettingsTab;

    [SerializeField] TMP_Text[] versionTexts;

    [SerializeField] GameObject PlayButton;
    [SerializeField] GameObject ContinueButton;
    [SerializeField] GameObject RestartButton;


    [SerializeField] TextMeshProUGUI[] LevelText;
    [SerializeField] Slider[] LevelBar;


    private PlayerControls playerInputs;
    public static Menu instance { get; private set; }
    private int currentPlanetId = 1;

    /// <summary>
    /// Id last passed to OpenPanel, and it gates input: Submit acts only on 1, Start only on 6, tab
    /// switching only on 3 and 7. Starting at 99, which no panel uses, makes the first main-menu
    /// OnBoot open panel 0.
    /// </summary>
    private int activePanel = 99;
    /// <summary>
    /// When set, boot opens panel 4. Cancel with no overlay open then hides this menu, shows
    /// GameCanvas and resumes the game.
    /// </summary>
    public bool isPauseMenu;
    /// <summary>
    /// One-shot flag: the next OnBoot opens panel 5 and clears it.
    /// </summary>
    public bool returnToMainMenu;
    public bool gaveUpExpAdded;
    /// <summary>
    /// Element 0 gets focus on the main panel when it is active, otherwise element 1.
    /// </summary>
    [SerializeField] GameObject[] MainPanelActiveObject;
    [SerializeField] GameObject PlanetPanelActiveObject;
    [SerializeField] GameObject CreditsPanelActiveObject;
    [SerializeField] GameObject SettingsPanelActiveObject;
    [SerializeField] GameObject PausePanelActiveObject;

    [SerializeField] GameObject SettlersPanelActiveObject;
    [SerializeField] GameObject GlossaryPanelActiveObject;

    [SerializeField] GameObject newGameWarningPanel;

    [Space]
    [Header("SettingsTabs")]
    [SerializeField] private int activeSettingsTab = 0;
    [SerializeField] GameObject[] SettingsTabs;
    [Space]
    [Header("GlossaryTabs")]
    [SerializeField] private int activeGlossaryTab = 0;
    [SerializeField] GameObject[] GlossaryTabs;


    Animator[] animators;

    public GameObject QuitReviewGameObject;

    public GameObject dungeonLogButtonPC,dungeonLogButtonXbox,dungeonLogButtonSteamDeck,dungeonLogButtonPS;


    
    void Awake()
    {
        // The input actions are built and subscribed here, once, because OnEnable enables the UI
        // map and needs playerInputs to exist already.
        instance = this;
        
        // Keeps a ControlSystem assigned earlier, otherwise looks one up in the scene, which may
        // find none.
        if (!Control)
        Control = FindObjectOfType<ControlSystem>();

        playerInputs = new PlayerControls();
        playerInputs.UI.Submit.started += _ => OnSubmitKey();
        playerInputs.UI.Cancel.started += _ => OnCancelKey();
        playerInputs.UI.Test.started += _ => OnTestKey();
        playerInputs.UI.Start.started += _ => OnStartKey();
        playerInputs.UI.TabLeft.started += _ => OnTabChange("left");
        playerInputs.UI.TabRight.started += _ => OnTabChange("right");
    }

    /// <summary>
    /// Cycles the settings tabs on panel 3 or the glossary tabs on panel 7 with wrap-around: with 4
    /// tabs, left from 0 gives 3 and right from 3 gives 0. Any direction other than "left" moves
    /// right. The new tab's button onClick is invoked as if clicked, and the tab is selected for
    /// controller navigation. Other panels ignore the action.
    /// </summary>
    private void OnTabChange(string direction){
        if(activePanel == 3){
            if(direction == "left"){
                if(activeSettingsTab == 0){
                    activeSettingsTab = SettingsTabs.Length - 1;
                }else{
                    activeSettingsTab--;
                }
            }else{
                if(activeSettingsTab == SettingsTabs.Length - 1){
                    activeSettingsTab = 0;
                }else{
                    activeSettingsTab++;
                }
            }
            SettingsTabs[activeSettingsTab].GetComponent<Button>().onClick.Invoke();
            EventSystem.current.SetSelectedGameObject(SettingsTabs[activeSettingsTab]);
        }else if(activePanel == 7){
            if(direction == "left"){
                if(activeGlossaryTab == 0){
                    activeGlossaryTab = GlossaryTabs.Length - 1;
                }else{
                    activeGlossaryTab--;
                }
            }else{
                if(activeGlossaryTab == GlossaryTabs.Length - 1){
                    activeGlossaryTab = 0;
                }else{
                    activeGlossaryTab++;
                }
            }
            GlossaryTabs[activeGlossaryTab].GetComponent<Button>().onClick.Invoke();
            EventSystem.current.SetSelectedGameObject(GlossaryTabs[activeGlossaryTab]);
        }
    }

    /// <summary>
    /// Shows the boot panel and stamps "v" plus Application.version into every version label. It
    /// also clicks the default settings tab so the settings screen starts with a tab open.
    /// </summary>
    private void Start(){
        OnBoot();
        foreach (var versionText in versionTexts)
        {
            versionText.GetComponent<TextMeshProUGUI>().text = "v" + Application.version;
        }
        DefaultSettingsTab.onClick.Invoke();
        PlayButton.SetActive(true);
        gaveUpExpAdded = false;
    }

    private void OnEnable()
    {
        playerInputs.UI.Enable();
        playerInputs.Player.Disable();

        if(Control != null){
            Control.Raycaster = gameObject.GetComponent<GraphicRaycaster>();
        }

        // A save file counts for Continue only if its creation time is after a fixed cutoff date.
        // An older one sets the TutorialToggle preference to 1 and leaves the button as it was.
        if(System.IO.File.Exists(Save.instance.savePathGame)){
            System.DateTime lastTimePlayed = System.IO.File.GetCreationTime(Save.instance.savePathGame);
            System.DateTime fixedSaveDate = new System.DateTime(2025,9,21);
            if(lastTimePlayed > fixedSaveDate){
                ContinueButton.SetActive(true);
            }else{
                Save.instance.PlayerPrefs.SetInt("TutorialToggle",1);
            }
        }else{
            ContinueButton.SetActive(false);
        }

        StartCoroutine(UpdateLevel());
    }

    public IEnumerator UpdateLevel(){
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Mirror of OnEnable: game input back on, menu input off, and raycasts back to the game canvas
    /// when one is set.
    /// </summary>
    private void OnDisable()
    {
        playerInputs.Player.Enable();
        playerInputs.UI.Disable();
        if(Control != null && this.GameCanvas != null){
            Control.Raycaster = this.GameCanvas.GetComponent<GraphicRaycaster >();
        }
    }
    
    public void OnSubmitKey()
    {
        if (activePanel  == 1)
        {
            OpenPanel(6);
        }
    }

    public void OnStartKey()
    {
        if (activePanel  == 6)
        {
            Continue();
        }
    }

    /// <summary>
    /// Closes the first open overlay found, checked in a fixed order: TrinketDrops, the two lore
    /// panels, QuitReview, WannaReset. Only one closes per press. GameObject.Find sees only active
    /// objects, and "(Clone)" is the name Unity gives instantiated prefabs. With none open, a pause
    /// menu closes itself and resumes play, then OnBoot resets the shown panel.
    /// </summary>
    public void OnCancelKey()
    {
        if(GameObject.Find("TrinketDrops")){
            GameObject.Find("TrinketDrops").GetComponent<FadeAndDestroy>().FadeAndDestroyObject();
        } else if(GameObject.Find("LoreOverlayPanel(Clone)")){
            Destroy(GameObject.Find("LoreOverlayPanel(Clone)"));
        } else if(GameObject.Find("LoreOverlayPanelScrollable(Clone)")){
            Destroy(GameObject.Find("LoreOverlayPanelScrollable(Clone)"));
        }else if(GameObject.Find("QuitReview")){
            GameObject.Find("QuitReview").GetComponent<FadeAndDestroy>().FadeAndDestroyObject();
        }else if(GameObject.Find("WannaReset")){
            GameObject.Find("WannaReset").GetComponent<FadeAndDestroy>().FadeAndDestroyObject();
        }else{
            if(isPauseMenu){
                gameObject.SetActive(false);
                this.GameCanvas.SetActive(true);
                PauseManager.instance.ContinueGame();
            }
            OnBoot();
        }
    }

    /// <summary>
    /// Picks the starting panel: 5 when a return to the main menu is pending, 4 in a pause menu,
    /// otherwise 0. Panel 0 is reopened only if it is not already shown, and any TrinketDrops
    /// overlay is faded out with it.
    /// </summary>
    private void OnBoot(){
        if(returnToMainMenu){
            OpenPanel(5);
            returnToMainMenu = false;
        }else if(isPauseMenu){
            OpenPanel(4);
        }else{
            if(activePanel != 0){
                OpenPanel(0);

                var trinkets = GameObject.Find("TrinketDrops");
                if (trinkets != null)
                {
                    trinkets.GetComponent<FadeAndDestroy>().FadeAndDestroyObject();
                }
            }
        }
    }
    /// <summary>
    /// Hides every screen before showing the requested one, so only that one stays active; an
    /// out-of-range id throws after all are already hidden. It then plays the change sound and
    /// moves controller focus, while panel 5 and unlisted ids leave the selection unchanged.
    /// </summary>
    public void OpenPanel(int panelId)
    {

        activePanel = panelId;

        foreach (GameObject screen in Screens)
        {
            screen.SetActive(false);
        }

        Screens[panelId].SetActive(true);

        UIAudioManager.instance.Play("ScreenChange");

        if(panelId == 0){
            if(MainPanelActiveObject[0].activeSelf){
                EventSystem.current.SetSelectedGameObject(MainPanelActiveObject[0]);
            }else{
                EventSystem.current.SetSelectedGameObject(MainPanelActiveObject[1]);
            }
        }
        else if (panelId == 1)
        {
            EventSystem.current.SetSelectedGameObject(PlanetPanelActiveObject);
        }
        else if (panelId == 2)
        {
            EventSystem.current.SetSelectedGameObject(CreditsPanelActiveObject);
        }
        else if (panelId == 3)
        {
            EventSystem.current.SetSelectedGameObject(SettingsPanelActiveObject);
        }
        else if (panelId == 4)
        {
            EventSystem.current.SetSelectedGameObject(PausePanelActiveObject);
        }else if (panelId == 6)
        {
            EventSystem.current.SetSelectedGameObject(SettlersPanelActiveObject);
        }else if (panelId == 7)
        {
            EventSystem.current.SetSelectedGameObject(GlossaryPanelActiveObject);
        }
    }
    /// <summary>
    /// Bound to the Test action in every panel. It adds 5000 experience and posts the new total to
    /// the Steam leaderboard. Any exception from the leaderboard calls is only logged, so the
    /// handler still returns normally.
    /// </summary>
    public void OnTestKey()
    {
        LevelManager.instance.AddExp(5000);
        StartCoroutine(UpdateLevel());
        try
        {
            SteamLeaderboards.instance.Init();
            SteamLeaderboards.instance.UpdateScore(LevelManager.instance.GetExp());
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }
    /// <summary>
    /// Shows panel 5 and loads the Game scene 3 real seconds later.
    /// </summary>
    public void Continue()
    {
        OpenPanel(5);
        StartCoroutine(LoadScene("Game"));
    }
    public void ChoosePlanet(int PlanetId)
    {
    }
    void PlayChosenPlanet()
    {
        OpenPanel(5);
        StartCoroutine(LoadScene("Game"));
    }

    /// <summary>
    /// If the reset throws, the exception is swallowed and Continue loads the Game scene instead.
    /// </summary>
    public void ResetSave(){
        try
        {
            Save.instance.CurrentGameReset();
        }
        catch (System.Exception)
        {
            Continue();
        }
    }

    /// <summary>
    /// The scene load only waits at first, so ResetSave runs at once, before MainMenu is loaded 3
    /// seconds later.
    /// </summary>
    public void GiveUp()
    {
        OpenPanel(5);
        StartCoroutine(LoadScene("MainMenu"));
        this.ResetSave();
    }

    /// <summary>
    /// WaitForSecondsRealtime ignores Time.timeScale, so the delay still ends while the game is
    /// paused.
    /// </summary>
    IEnumerator LoadScene(string SceneName)
    {
        Debug.Log("Waiting Load scene");
        yield return new WaitForSecondsRealtime(3f);
        Debug.Log("Load scene");
        SceneManager.LoadScene(SceneName);
    }

    public void Restart()
    {
        PlayChosenPlanet();
    }

    /// <summary>
    /// Resets the save, then resumes the game before the delayed load. GaveUpReturnToMainMenu and
    /// MainMenu do the same without the reset.
    /// </summary>
    public void SuccessReturnToMainMenu(){
        this.ResetSave();
        PauseManager.instance.ContinueGame();
        OpenPanel(5);
        StartCoroutine(LoadScene("MainMenu"));
    }

    public void GaveUpReturnToMainMenu(){
        Debug.Log("gave up return to main menu");
        PauseManager.instance.ContinueGame();
        OpenPanel(5);
        StartCoroutine(LoadScene("MainMenu"));
    }

    public void MainMenu()
    {
        PauseManager.instance.ContinueGame();
        OpenPanel(5);
        StartCoroutine(LoadScene("MainMenu"));
    }

    /// <summary>
    /// An existing save is never reset here; the warning panel is shown and the choice is left to
    /// it. Without a save, the game state is reset and a game is started.
    /// </summary>
    public void NewGameButtonOnClick(){
        //if this save exists call the warning panel
        if(System.IO.File.Exists(Save.instance.savePathGame)){
            newGameWarningPanel.SetActive(true);
        }else{
            this.ResetSave();
            Continue();
        }
    }

    /// <summary>
    /// The review prompt shows at most once. It needs didCompleteWithJack set to 1, and
    /// didShowQuitReviewNemesis is set to 1 the first time it appears. Otherwise the game quits at
    /// once.
    /// </summary>
    public void QuitGame()
    {
        if(Save.instance.PlayerPrefs.GetInt("didCompleteWithJack", 0) == 1 && Save.instance.PlayerPrefs.GetInt("didShowQuitReviewNemesis", 0) == 0){
            QuitReviewGameObject.SetActive(true);
            Save.instance.PlayerPrefs.SetInt("didShowQuitReviewNemesis", 1);
        }else{
            ReallyReallyQuitGame();
        }
    }
    /// <summary>
    /// Demo builds open a feedback page in the browser before quitting. Application.Quit does
    /// nothing in the editor.
    /// </summary>
    public void ReallyReallyQuitGame(){
        if(DemoManager.instance.IsDemo()){
            Application.OpenURL("https://feedback.example/demo-survey");
        }
        Application.Quit();
    }
    private void LateUpdate()
    {

    }
}
