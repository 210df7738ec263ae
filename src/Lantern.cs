/*
 * When disabled, tells the parent's SanctuaryUpgradePlacer to turn off its upgrade effect.
 */
using UnityEngine;

public class Lantern : MonoBehaviour
{
    private void OnDisable()
    {
        transform.parent.GetComponent<SanctuaryUpgradePlacer>().DisableUpgradeEffect();
    }
}
