/*
 * Runs the mortar crushing step. Pestle targets spawn one at a time at random spots until the
 * dismissed count reaches the required count. When CheckIfCrushingIsDone finds the two equal, a
 * pile of dust is created, tinted by the mineral id, faded in and lifted above the mortar. The
 * pile is then either made draggable or sent to Center automatically. Unlockable 100403 changes
 * the sprite and lowers the required targets from 3 to 1, and 100902 gives a 1 in 10 chance of one
 * extra unit of the mineral. numOfDismissedPestleTargets is read but never changed in this class.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class Mortar : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject currentTarget;
    public GameObject pestleTargetPrefab;
    public List<Transform> pestleTargetSpots = new List<Transform>();
    /// <summary>
    /// OnEnable does not reset this counter, so its value carries over between enables unless other
    /// code resets it.
    /// </summary>
    public int numOfDismissedPestleTargets = 0;
    public GameObject pileOfDustPrefab;
    public int numOfPestleTargetsRequired;
    public Sprite strongMortarSprite;
    public Color copperColor;

    private void OnEnable()
    {
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100403))
        {
            GetComponent<UnityEngine.UI.Image>().sprite = strongMortarSprite;
            GetComponent<StationUnlockableInfo>().enabled = true;
        }

        // The required count is set again on every enable: 3 by default and 1 with unlockable
        // 100403.
        numOfPestleTargetsRequired = 3;
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100403))
        {
            numOfPestleTargetsRequired = 1;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void SpawnPestleTarget()
    {
        // Once the dismissed count reaches the required count, no further targets spawn.
        if (numOfDismissedPestleTargets < numOfPestleTargetsRequired)
        {
            // The current target's spot is left out so two targets in a row use different spots;
            // example: with spots A, B and C and the current target on B, the choice is A or C. If
            // no other spot remains, all spots are allowed again.
            var remainingSpots = pestleTargetSpots.Where(target => target.gameObject != currentTarget).ToList();
            if (remainingSpots.Count == 0)
            {
                remainingSpots = pestleTargetSpots;
            }
            // The integer Random.Range excludes its upper bound, so every index from 0 to Count -
            // 1 can be picked.
            var randomSpot = remainingSpots[Random.Range(0, remainingSpots.Count)];

            currentTarget = randomSpot.gameObject;
            var pestleTargetInstance = Instantiate(pestleTargetPrefab, randomSpot.transform);
            pestleTargetInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 60);
        }
    }

    public void CheckIfCrushingIsDone()
    {
        // The test is equality, so dust is granted only when the dismissed count exactly matches
        // the required count.
        if (numOfDismissedPestleTargets == numOfPestleTargetsRequired)
        {
            GrantPileOfDust();
        }
    }

    public void GrantPileOfDust()
    {
        if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100902))
        {
            // Random.Range(0, 10) yields 0 through 9, so the extra mineral is added with a 1 in 10
            // chance.
            if (Random.Range(0, 10) == 0)
            {
                GameManager.Instance.AddIngredientToInventory(GameManager.Instance.mineralInMortarId, 1);
            }
        }        

        // The pestle can no longer be dragged once the dust has been granted.
        GameObject.Find("Pestle").GetComponent<Pestle>().isDraggable = false;
        var pileOfDustInstance = Instantiate(pileOfDustPrefab, transform);
        // The pile is placed at sibling index 2 among the mortar's children, which sets where it
        // falls in the draw order.
        pileOfDustInstance.transform.SetSiblingIndex(2);

        GameAudioManager.instance.Play(GameObject.Find("Audio").transform.Find("MineralSmashed").GetComponent<AudioSource>());

        // The tint depends on mineralInMortarId; any id without a case below keeps the prefab's
        // color.
        if (GameManager.Instance.mineralInMortarId == 2011)
        {
            pileOfDustInstance.GetComponent<UnityEngine.UI.Image>().color = Color.white;
        }
        if (GameManager.Instance.mineralInMortarId == 2012)
        {
            pileOfDustInstance.GetComponent<UnityEngine.UI.Image>().color = Color.white;
        }
        if (GameManager.Instance.mineralInMortarId == 2013)
        {
            pileOfDustInstance.GetComponent<UnityEngine.UI.Image>().color = Color.yellow;
        }
        if (GameManager.Instance.mineralInMortarId == 2014)
        {
            pileOfDustInstance.GetComponent<UnityEngine.UI.Image>().color = Color.magenta;
        }
        if (GameManager.Instance.mineralInMortarId == 2015)
        {
            pileOfDustInstance.GetComponent<UnityEngine.UI.Image>().color = Color.grey;
        }

        if (GameManager.Instance.mineralInMortarId == 2025)
        {
            pileOfDustInstance.GetComponent<UnityEngine.UI.Image>().color = copperColor;
        }
        if (GameManager.Instance.mineralInMortarId == 2026)
        {
            pileOfDustInstance.GetComponent<UnityEngine.UI.Image>().color = Color.grey;
        }
        if (GameManager.Instance.mineralInMortarId == 2027)
        {
            pileOfDustInstance.GetComponent<UnityEngine.UI.Image>().color = Color.cyan;
        }
        if (GameManager.Instance.mineralInMortarId == 2028)
        {
            pileOfDustInstance.GetComponent<UnityEngine.UI.Image>().color = Color.red;
        }
        if (GameManager.Instance.mineralInMortarId == 2029)
        {
            pileOfDustInstance.GetComponent<UnityEngine.UI.Image>().color = Color.white;
        }
        if (GameManager.Instance.mineralInMortarId == 2030)
        {
            pileOfDustInstance.GetComponent<UnityEngine.UI.Image>().color = Color.green;
        }

        // The animation steps run in order: the pile fades in over 0.5 s, then moves 3 units above
        // the mortar over 0.5 s, then is moved under CraftingStation.
        LeanTween.alphaCanvas(pileOfDustInstance.GetComponent<CanvasGroup>(), 1, 0.5f).setOnComplete(() =>
        {
            LeanTween.move(pileOfDustInstance, new Vector2(transform.position.x, transform.position.y + 3), 0.5f).setOnComplete(() =>
            {
                pileOfDustInstance.transform.SetParent(GameObject.Find("CraftingStation").transform);

                // Without unlockable 100603, the pile becomes draggable, stores its start position
                // and bobs 0.1 units up and down without end. With it, the pile moves to Center in
                // 0.25 s and OnPointerUp is called with null, as if it had been dropped there.
                if (!UnlockablesManager.Instance.unlockedUnlockables.Contains(100603))
                {
                    pileOfDustInstance.GetComponent<PileOfDust>().isDraggable = true;
                    pileOfDustInstance.GetComponent<PileOfDust>().originalPos = pileOfDustInstance.transform.position;
                    LeanTween.moveY(pileOfDustInstance, pileOfDustInstance.transform.position.y + 0.1f, 1).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
                }
                else
                {
                    LeanTween.move(pileOfDustInstance, GameObject.Find("Center").transform, 0.25f).setOnComplete(() =>
                    {
                        pileOfDustInstance.GetComponent<PileOfDust>().OnPointerUp(null);
                    });
                }
            });
        });
    }
}
