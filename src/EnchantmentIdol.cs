/*
 * Handles clicks on the curse and charm idols of the enchantment minigame. The clicked idol's name
 * sets the manager's currentIdol and plays the matching sound, then every idol in the manager's
 * list refreshes its highlight.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EnchantmentIdol : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        if (gameObject.name == "CurseIdol")
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("PickCurse").GetComponent<AudioSource>());
            GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().currentIdol = "Curse";
        }
        else if (gameObject.name == "CharmIdol")
        {
            GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("PickCharm").GetComponent<AudioSource>());
            GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().currentIdol = "Charm";
        }

        foreach (var item in GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().idols)
        {
            item.GetComponent<EnchantmentIdol>().CheckCurrentIdol();
        }

    }

    public void CheckCurrentIdol()
    {
        // Child 0 is shown when the object's name starts with currentIdol, so "CurseIdol" lights
        // up while currentIdol is "Curse" and every other idol is hidden.
        if (gameObject.name.StartsWith(GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().currentIdol))
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }
}
