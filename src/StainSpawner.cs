/*
 * Clears old stains from their slots when enabled and spawns new ones on request. SpawnStain runs
 * only while an object named Shop exists; it picks a random slot with no children, then fades and
 * grows the stain in. If the cleaner upgrade is active, the stain is cleaned automatically once
 * the grow tween ends.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class StainSpawner: MonoBehaviour
{
	[SerializeField] private List<Transform> stainSlots = new List<Transform>();
	[SerializeField] private float initialDelay;
	[SerializeField] private float spawnRate;
	[SerializeField] private GameObject stainPrefab;

	private void OnEnable()
	{
		foreach (Transform stainSlot in stainSlots)
		{
			// Only the first child is destroyed, and a slot counts as empty only when it has no
			// children.
			if (stainSlot.childCount != 0)
			{
				Destroy(stainSlot.GetChild(0).gameObject);
			}
		}
	} 

	public void SpawnStain()
	{
		if (stainSlots.Where(slot=> slot.childCount == 0).ToList().Count != 0 && GameObject.Find("Shop") != null)
		{
			Transform targetSpot = stainSlots.Where(slot => slot.childCount == 0).ToList()[Random.Range(0, stainSlots.Where(slot => slot.childCount == 0).ToList().Count)];
			GameObject spawnedStain = Instantiate(stainPrefab, targetSpot);
			LeanTween.alphaCanvas(spawnedStain.GetComponent<CanvasGroup>(), 1, 0.5f);
			LeanTween.scale(spawnedStain, Vector3.one * 1.5f, 0.5f).setOnComplete(() => 
			{
				if (GameManager.Instance.isCleanerUpgradeUsed)
				{
					spawnedStain.GetComponent<FadeAndDestroyObject>().FadeAndDestroy();
					spawnedStain.GetComponent<Stain>().isCleaned = true;
					GameObject stainSparkleFX = Instantiate(GameManager.Instance.stainSparkleFXPrefab, spawnedStain.transform);
					// Moves the sparkle off the stain and onto StainSlots, so it no longer depends
					// on the stain's own lifetime.
					stainSparkleFX.transform.SetParent(GameObject.Find("StainSlots").transform);
					GameManager.Instance.numOfStainsCleaned++;
					// The counter keeps growing across stains; at 50 or more the achievement call
					// repeats for every auto-cleaned stain.
					if(GameManager.Instance.numOfStainsCleaned >= 50)
					{
						SteamAchievementManager.Instance.Achieve("Achievement12");
					}
				}
			});
		}
		
	}

	
}
