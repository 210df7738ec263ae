/*
 * Spawns effect prefabs by list index as children of a given transform, reachable through a static
 * instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlashManager : MonoBehaviour
{	
    public List<GameObject> vfxList;
    public static SlashManager instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    public void InstantiateVFX(int vfxIndex, Transform parentTransform)
    {
        if (vfxList.Count > 0)
        {
            Instantiate(vfxList[vfxIndex], parentTransform);
        }
    }
}
