/*
 * Gives the stain a random sprite from stainVariations, which needs at least one entry, and sizes
 * its rect to the sprite's pixel size when the PoisonCleaningMinigame clone exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class Stain: MonoBehaviour
{
    public bool isCleaned;
    public int counter;
    public List<Sprite> stainVariations = new List<Sprite>();
    private void Start()
    {
        GetComponent<Image>().sprite = stainVariations[Random.Range(0, stainVariations.Count)];
        if (GameObject.Find("PoisonCleaningMinigame(Clone)") != null)
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<Image>().sprite.rect.width, GetComponent<Image>().sprite.rect.height);
        }
    }
}
