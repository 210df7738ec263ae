using UnityEngine;

public class ControlSchemeTab : MonoBehaviour
{
    public GameObject[] tabs;
    public GameObject[] contents;


    private void Start()
    {
        OpenPanel(0);
    }
    /// <summary>
    /// Shows only contents[index] and the border (first child) of tabs[index]. The index must be
    /// valid for both arrays.
    /// </summary>
    public void OpenPanel(int index)
    {
        //Off all contentars//
        foreach (GameObject content in contents)
        {
            content.SetActive(false); //Set OFF all of contents
        }

        contents[index].SetActive(true);


        foreach (GameObject tab in tabs)
        {
            //Off all Border//
            tab.transform.GetChild(0).gameObject.SetActive(false);
        }
        tabs[index].transform.GetChild(0).gameObject.SetActive(true);
    }


    // Update is called once per frame
    void Update()
    {

    }
}
