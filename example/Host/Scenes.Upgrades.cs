using System.Collections.Generic;
using System.Linq;
using TMPro;
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Building upgrades (J19): the build button and its spot indicator, the shop's upgrade spots (named by category),
    /// the upgrade panel with its list entries (locked ones bought through their lock), the remove button, the placed
    /// sanctuary upgrade, the shop's one-use perfume and catnip, and the station's unlockable decorations.
    /// </summary>
    public static partial class Scenes
    {
        static partial void Upgrades(GameRefs g)
        {
            GameManager m = g.Manager;
            Transform shop = g.Shop.transform;
            m.clickDetectorPanelShop ??= ClickDetector(shop);

            // The shop's spots, one per category; a sprite-swappable spot holds its tool (child 0) with its upgrade data.
            foreach (string category in Tables.ShopUpgrades.shopUpgrades.Select(u => u.Category).Distinct())
            {
                bool swappable = Tables.ShopUpgrades.shopUpgrades.First(u => u.Category == category).SpriteSwappable;
                Transform spot = shop.Find(category) ?? (swappable ? null : Go(category, shop).transform);
                if (spot == null)
                    continue;
                if (swappable)
                {
                    spot.gameObject.Tagged("SpriteSwappableUpgradeSlot");
                    GameObject tool = spot.GetChild(0).gameObject;
                    if (tool.GetComponent<ReactToPointer>() == null)
                        tool.Add<ReactToPointer>();
                    if (tool.GetComponent<ShopUpgradeInfo>() == null)
                        tool.Add<ShopUpgradeInfo>(u =>
                        {
                            u.upgradeImage = tool.GetComponent<Image>();
                            u.defaultSprite = Art(tool.name.ToLowerInvariant());
                            u.upgradeSprites = Tables.ShopUpgrades.GetShopUpgradesByCategory(category).ConvertAll(r => Art(r.Name));
                        });
                }
                m.shopUpgradeSpots.Add(spot.gameObject);
            }

            GameObject button = g.Canvas.transform.Find("BuildButton").gameObject;
            button.Add<CanvasGroup>();
            BuildButton build = button.Add<BuildButton>(b =>
            {
                b.buildButtonSprite = Art("build");
                b.closeButtonSprite = Art("close");
                b.lockedInDemoPanel = Panel("LockedInDemoPanel", g.Canvas, false);
                b.lockedInDemoPanel.Add<LockedInDemoPanel>();
                b.buildableSpots.AddRange(m.shopUpgradeSpots);
                b.buildableSpots.AddRange(m.sanctuaryUpgradePlacers);
                b.buildableSpots.AddRange(m.basketAndPitchforkUpgradeSpots);
                b.buildableSpotIndicator = Prefab("BuildableSpotIndicator", p =>
                {
                    p.Add<Image>();
                    p.Add<CanvasGroup>();
                    p.Add<ReactToPointer>();
                    p.Add<HoverAnimation>();
                    p.Add<BuildableSpot>(s => s.cantAffordColor = new Color(0.5f, 0.5f, 0.5f));
                });
            });
            button.GetComponent<Button>().onClick.AddPersistentListener(build, nameof(BuildButton.OnBuildButtonClick));

            m.upgradeSelectionPanelPrefab = Prefab("UpgradeSelectionPanel", p =>
            {
                p.Add<Image>();
                p.Add<CanvasGroup>();
                UpgradeSelectionPanel list = Go("UpgradeList", p).Add<UpgradeSelectionPanel>();
                Button("CloseButton", p, list, nameof(UpgradeSelectionPanel.CloseUpgradeSelectionPanel));
            });
            m.upgradeListElementPrefab = Prefab("UpgradeListElement", p =>
            {
                p.Add<Image>();
                p.Add<ReactToPointer>();
                UpgradeInfo info = p.Add<UpgradeInfo>(u =>
                {
                    u.upgradeImage = Go("UpgradeImage", p).Add<Image>();
                    u.upgradeNameText = Text("UpgradeName", p);
                });
                // The lock covers the entry: a click on it buys the upgrade.
                info.lockedIndicator = Button("LockedIndicator", p, info, nameof(UpgradeInfo.UnlockUpgrade), false).gameObject;
                Text("CostText", Go("Cost", Go("LockConditionsParent", info.lockedIndicator)));
                info.repCost = Panel("RepCost", p, false);
                Text("CostText", info.repCost);
            });
            m.removeUpgradeButtonPrefab = Prefab("RemoveUpgradeButton", p =>
            {
                p.Add<Image>();
                p.Add<RemoveUpgradeButton>();
            });
            m.buildFXPrefab = Prefab("BuildFX", p => p.Add<ParticleEffect>());
            m.sanctuaryUpgradePrefab = Prefab("SanctuaryUpgrade", p =>
            {
                Image image = p.Add<Image>();
                p.Add<ReactToPointer>();
                p.Add<SanctuaryUpgradeInfo>(u => u.upgradeImage = image);
            });

            // The shop's one-use perfume and catnip, available again each time the shop opens.
            GameObject perfume = Panel("DreamyPerfume", shop);
            perfume.Add<DreamyPerfume>(d => d.availabilityIndicator = Panel("AvailabilityIndicator", perfume));
            GameObject catnip = Panel("Catnip", shop);
            catnip.Add<Catnip>(c => c.availabilityIndicator = Panel("AvailabilityIndicator", catnip));

            // The station's decorations, one per unlockable the station shows, hidden until it is unlocked.
            foreach (int id in new[] { 100202, 100302, 100402, 100502, 100602, 100603, 100702, 100703, 100802, 100803, 100902, 100903, 101002, 101003, 101102, 101202 })
            {
                GameObject decoration = Panel("Unlockable" + id, g.Station, false);
                decoration.Add<ReactToPointer>();
                decoration.Add<StationUnlockableInfo>(u => u.id = id);
            }
        }

        /// <summary>A particle effect that plays once and is destroyed when it stops (its stop action), as the build effect is.</summary>
        public class ParticleEffect : MonoBehaviour
        {
            public float duration = 1f;

            void Start() => Destroy(gameObject, duration);
        }
    }
}
