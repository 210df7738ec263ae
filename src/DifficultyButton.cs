/*
 * Select shows this button's frame, hides four others and saves difficultyString under
 * difficultySetting; at Start, the button whose string matches the saved value (default "Normal")
 * invokes its own onClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyButton : MonoBehaviour
{
    public GameObject SelectedFrame;
    public GameObject OtherFrame1;
    public GameObject OtherFrame2;
    public GameObject OtherFrame3;
    public GameObject OtherFrame4;

    public bool isDefault;
    public string difficultyString;

    void Start()
    {
        isDefault = difficultyString == Save.instance.PlayerPrefs.GetString("difficultySetting", "Normal");
        // Hidden first so a button that doesn't match starts with no frame; invoking onClick runs
        // the button's listeners as a real click would.
        SelectedFrame.SetActive(false);

        if (isDefault)
        {
            GetComponent<Button>().onClick.Invoke();
        }
    }

    public void Select()
    {
        SelectedFrame.SetActive(true);
        OtherFrame1.SetActive(false);
        OtherFrame2.SetActive(false);
        OtherFrame3.SetActive(false);
        OtherFrame4.SetActive(false);
        
        Save.instance.PlayerPrefs.SetString("difficultySetting", difficultyString);
    }

    void Update()
    {

    }
}
