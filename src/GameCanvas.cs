/*
 * Drives the in-game canvas. Awake resets LeanTween, publishes a static instance and binds the
 * PlayerControls UI actions to handlers. OnEnable and OnDisable switch the Controller object and
 * both action maps together. Cancel opens the menu canvas and pauses through PauseManager, the
 * speed actions scale Time.timeScale, and holding HideUI hides the RTS camera UI until the key is
 * released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.SceneManagement;

public class GameCanvas : MonoBehaviour
{
	//GAMEOBJECTS EDITOR//
    [SerializeField] private GameObject MenuCanvas;
    [SerializeField] private GameObject Controller;
    private PlayerControls playerInputs;

    [SerializeField] GameObject CodexTrinketsTabButton;

    public static GameCanvas instance { get; private set; }
    private void Awake()
    {
        LeanTween.reset();

        //INIT CANVAS INSTANCE
        instance = this;
        // The controls must be created here because Unity calls Awake before OnEnable, and
        // OnEnable enables their maps.
        playerInputs = new PlayerControls();

        playerInputs.UI.Cancel.started += _ => OnCancelKey();
        playerInputs.UI.Test.started += _ => OnTestKey();
        playerInputs.UI.HideUI.started += _ => OnHideUI(true);
        // Started fires on press and canceled on release, so the UI stays hidden only while the
        // key is held.
        playerInputs.UI.HideUI.canceled += _ => OnHideUI(false);

        playerInputs.UI.SpeedUp.started += _ => OnSpeedUp();
        playerInputs.UI.SpeedDown.started += _ => OnSpeedDown();
        playerInputs.UI.SpeedZero.started += _ => OnSpeedZero();
    }

    public void OnHideUI(bool status)
    {
        if (status)
            RTSCameraTargetController.Instance.HideUI();
        else
            RTSCameraTargetController.Instance.ShowUI();
    }

    private void OnEnable()
    {
        Controller.SetActive(true);
        playerInputs.UI.Enable();
        playerInputs.Player.Enable();
    }
    private void OnDisable()
    {
        Controller.SetActive(false);
        playerInputs.UI.Disable();
        playerInputs.Player.Disable();
    }

    public void OnCancelKey()
    {
        OnDismissKey();

        MenuCanvas.SetActive(true);
        PauseManager.instance.PauseGame();
    }

    public void OnDismissKey()
    {

    }

    /// <summary>
    /// Each press halves or doubles the current scale, e.g. 1 goes to 2 and then 4 after two
    /// speed-ups, and back to 2 after one speed-down. SpeedZero sets it back to 1.
    /// </summary>
    private void OnSpeedDown()
    {
        Time.timeScale /= 2f;
    }

    private void OnSpeedUp()
    {
        Time.timeScale *= 2f;
    }
    private void OnSpeedZero()
    {
        Time.timeScale = 1f;
    }
    /// <summary>
    /// TEST FUNCTIONS
    /// </summary>
    public void OnTestKey()
    {

    }


    private void OnMouseDown()
    {
 
    }


    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LateStart(1f));
    }
    
    public void OpenGaveUpPanel()
    {
    }

    IEnumerator LateStart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
    }


    // Update is called once per frame
    void Update()
    {
        
    }

    private void LateUpdate()
    {
        Vector3 lookPos = Input.mousePosition;
        lookPos.x = lookPos.x - Screen.width / 2;
        lookPos.y = lookPos.y - Screen.height / 2;
        // This is the angle of the mouse around the screen centre in degrees, e.g. a pointer
        // straight right of centre gives 0 and one straight above gives 90.
        float angle = Mathf.Atan2(lookPos.y, lookPos.x) * Mathf.Rad2Deg;
    }
}
