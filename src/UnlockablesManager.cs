/*
 * Keeps a singleton list of unlocked ids. The first unlock of an id shows the photobook alert; a
 * repeated id changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnlockablesManager : MonoBehaviour
{
    public static UnlockablesManager Instance;
    public List<int> unlockedUnlockables = new List<int>();
    public UnlockableList unlockables;
    public GameObject alertPhotobook;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Duplicates are ignored, so the alert only reappears for a new id.
    /// </summary>
    public void UnlockUnlockable(int id)
    {
        if(!unlockedUnlockables.Contains(id))
        {
            unlockedUnlockables.Add(id);
            alertPhotobook.GetComponent<CanvasGroup>().alpha = 1;
            alertPhotobook.SetActive(true);
        }
    }
}
