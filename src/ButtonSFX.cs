/*
 * Plays a hover sound through UIAudioManager when the pointer enters, and on press picks a click
 * sound by the object's name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSFX : MonoBehaviour,
                         IPointerEnterHandler,
                         IPointerDownHandler
{
    public void OnPointerEnter(PointerEventData ped)
    {
        UIAudioManager.instance.Play("ButtonHovered");
    }

    public void OnPointerDown(PointerEventData ped)
    {
        // Names must match exactly, case included; any other name gets the generic click.
        if (gameObject.name == "ContinueButton")
            UIAudioManager.instance.Play("Continue");
        else if (gameObject.name == "NewGameButton")
            UIAudioManager.instance.Play("NewGame");
        else
            UIAudioManager.instance.Play("ButtonClicked");
    }
}
