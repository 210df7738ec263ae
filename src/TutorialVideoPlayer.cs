/*
 * Chooses a tutorial video from the selected recipe's type. Wand maps to the clip named wand,
 * Curse and Charm to curse, and Apply and Cleanse to poison.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Video;

public class TutorialVideoPlayer : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public List<VideoClip> videoClips = new List<VideoClip>();

    void Start()
    {
        // The clip is cleared first, so any other type leaves no clip. FirstOrDefault also yields
        // null when no clip has the wanted name.
        videoPlayer.clip = null;
        if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Wand")
        {
            videoPlayer.clip = videoClips.Where(clip => clip.name == "wand").FirstOrDefault();
        }
        else if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Curse" || GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Charm")
        {
            videoPlayer.clip = videoClips.Where(clip => clip.name == "curse").FirstOrDefault();
        }
        else if (GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Apply" || GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Cleanse")
        {
            videoPlayer.clip = videoClips.Where(clip => clip.name == "poison").FirstOrDefault();
        }
    }
}
