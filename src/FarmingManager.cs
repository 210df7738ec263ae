/*
 * Holds the sanctuary's patch list, blocks patches 5–7 in the demo, and copies each patch's state
 * into four parallel lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class FarmingManager : MonoBehaviour
{
    public List<Transform> farmingPatches = new List<Transform>();

    public GameObject selectedFarmingPatch;

    public List<int> plantedSeedIds = new List<int>();
    public List<bool> isWatered = new List<bool>();
    public List<bool> isLocked = new List<bool>();
    public List<int> daysLeftToBloom = new List<int>();

    private void OnEnable()
    {
        // Requires at least eight entries in farmingPatches; indices 5, 6 and 7 become
        // unavailable.
        if(DemoManager.instance.IsDemo())
        {
            for(int i = 5;i<8;++i)
            {
                farmingPatches[i].GetComponent<FarmingPatch>().isAvailableInDemo = false;
            }
        }
    }

    /// <summary>
    /// Clears and refills the four lists, so index i in each list describes farmingPatches[i] at
    /// the moment of the call.
    /// </summary>
    public void PopulateFarmingPatchInfoLists()
    {
        plantedSeedIds.Clear();
        isWatered.Clear();
        isLocked.Clear();
        daysLeftToBloom.Clear();

        foreach(Transform patch in farmingPatches)
        {
            plantedSeedIds.Add(patch.GetComponent<FarmingPatch>().plantedSeedId);
            isWatered.Add(patch.GetComponent<FarmingPatch>().isWatered);
            isLocked.Add(patch.GetComponent<FarmingPatch>().isLocked);
            daysLeftToBloom.Add(patch.GetComponent<FarmingPatch>().daysLeftToBloom);
        }
    }
}
