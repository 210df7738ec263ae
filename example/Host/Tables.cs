/*
 * Builds each of the game's data tables once, on the first read of its property. A new
 * ScriptableObject of the table's type is given the local sheet id and its tab's gid by
 * reflection, is filled by the table's own Sync, and then has its rows' empty Sprite fields given
 * placeholders. Every build first calls UseLocalSheets, so the lazily started SheetServer exists
 * and ReadGoogleSheets.SheetUrl points at it before the Sync runs. The server and the URL are
 * process-wide state shared by all the tables. Each table is built on its own, in whatever order
 * callers first touch the properties.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using StandIn;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The data-table assets a Unity project keeps (one ScriptableObject per sheet tab), made once per process
    /// and filled through each table's own Sync from the local sheet server, which serves the game's shipped
    /// sheets (src/Data/Sheets/&lt;gid&gt;.csv).
    /// </summary>
    public static class Tables
    {
        /// <summary>
        /// Shared by every table: null until the first UseLocalSheets, then the same server is
        /// reused for the rest of the process.
        /// </summary>
        static SheetServer server;

        /// <summary>The sheet id the assets carry; the local server serves every tab of it.</summary>
        public const string SheetId = "local";

        /// <summary>
        /// Resolved from the application's base directory rather than the working directory, so a
        /// base of /app/ gives /app/Data/Sheets wherever the run is started.
        /// </summary>
        public static string SheetsFolder => Path.Combine(AppContext.BaseDirectory, "Data", "Sheets");

        /// <summary>Points ReadGoogleSheets at the local sheet server (started on first use).</summary>
        public static void UseLocalSheets()
        {
            // The ??= makes the server start only once, and later calls only repeat the URL
            // assignment below.
            server ??= new SheetServer(SheetsFolder);
            // Set again on every call, so a SheetUrl changed elsewhere in between is restored
            // before the next table syncs.
            ReadGoogleSheets.SheetUrl = server.UrlFormat;
        }

        /// <summary>
        /// Builds the asset for tab gId. The sync delegate receives the prepared asset and must
        /// fill its rows before it returns, because GiveRowsArt runs right after it and sees only
        /// the rows present by then.
        /// </summary>
        static T Synced<T>(string gId, Action<T> sync) where T : ScriptableObject
        {
            UseLocalSheets();
            T table = ScriptableObject.CreateInstance<T>();
            // The asset is named after its type, for example RecipeList.
            table.name = typeof(T).Name;
            // Both fields are set by name through reflection. A table type without public fields
            // named sheetId and gId makes GetField return null, and this line then throws.
            typeof(T).GetField("sheetId").SetValue(table, SheetId);
            typeof(T).GetField("gId").SetValue(table, gId);
            sync(table);
            GiveRowsArt(table);
            return table;
        }

        /// <summary>
        /// The asset's rows hold their art, which the sheet cannot: each Sprite field the sync left empty gets a blank
        /// placeholder named after its row (its Name in lower case without spaces, else its Id).
        /// </summary>
        static void GiveRowsArt(ScriptableObject table)
        {
            // Each public field whose value is a generic list, such as a List of rows, is treated
            // as the row list. Null fields are skipped, and so are arrays: they implement IList
            // but fail the IsGenericType test.
            foreach (FieldInfo list in table.GetType().GetFields())
            {
                if (list.GetValue(table) is not IList rows || !list.FieldType.IsGenericType)
                    continue;
                foreach (object row in rows)
                {
                    if (row == null)
                        continue;
                    // The name comes from a public Name field, and from Id only when Name is
                    // missing or null. An empty Name is kept, which gives an empty art name rather
                    // than falling back to Id.
                    object name = row.GetType().GetField("Name")?.GetValue(row) ?? row.GetType().GetField("Id")?.GetValue(row);
                    // Example: Name "Moon Dew" gives "moondew", a row with only Id 12 gives "12",
                    // and a row with neither gives an empty string.
                    string art = (name?.ToString() ?? "").ToLowerInvariant().Replace(" ", "");
                    // Only fields declared exactly as Sprite that are still null get a
                    // placeholder, so art the sync already set is kept and a second pass would
                    // change nothing.
                    foreach (FieldInfo f in row.GetType().GetFields())
                        if (f.FieldType == typeof(Sprite) && f.GetValue(row) == null)
                            f.SetValue(row, new Sprite(art));
                }
            }
        }

        /// <summary>
        /// With its default mode, Lazy builds each table once even when several threads read it at
        /// the same time, and keeps the result for the process. If the build throws, the same
        /// exception is rethrown on every later read.
        /// </summary>
        static readonly Lazy<AchievementList> achievements = new(() => Synced<AchievementList>("achievements", t => t.Sync()));
        static readonly Lazy<CustomerList> customers = new(() => Synced<CustomerList>("customers", t => t.Sync()));
        static readonly Lazy<CustomerItemList> customerItems = new(() => Synced<CustomerItemList>("customerItems", t => t.Sync()));
        static readonly Lazy<IngredientList> ingredients = new(() => Synced<IngredientList>("ingredients", t => t.Sync()));
        static readonly Lazy<RecipeList> recipes = new(() => Synced<RecipeList>("recipes", t => t.Sync()));
        static readonly Lazy<RitualList> rituals = new(() => Synced<RitualList>("rituals", t => t.Sync()));
        static readonly Lazy<QuestList> quests = new(() => Synced<QuestList>("quests", t => t.Sync()));
        static readonly Lazy<SanctuaryUpgradeList> sanctuaryUpgrades = new(() => Synced<SanctuaryUpgradeList>("sanctuaryUpgrades", t => t.Sync()));
        static readonly Lazy<ShopUpgradeList> shopUpgrades = new(() => Synced<ShopUpgradeList>("shopUpgrades", t => t.Sync()));
        static readonly Lazy<StationUpgradeList> stationUpgrades = new(() => Synced<StationUpgradeList>("stationUpgrades", t => t.Sync()));
        static readonly Lazy<TutorialList> tutorials = new(() => Synced<TutorialList>("tutorials", t => t.Sync()));
        static readonly Lazy<UnlockableList> unlockables = new(() => Synced<UnlockableList>("unlockables", t => t.Sync()));
        static readonly Lazy<WitchList> witches = new(() => Synced<WitchList>("witches", t => t.Sync()));
        static readonly Lazy<WitchLineList> witchLines = new(() => Synced<WitchLineList>("witchLines", t => t.Sync()));
        static readonly Lazy<UITextsWithVariablesList> uiTexts = new(() => Synced<UITextsWithVariablesList>("uiTexts", t => t.Sync()));
        static readonly Lazy<FamiliarList> familiars = new(() => Synced<FamiliarList>("familiars", t => t.Sync()));
        // The card-game tables: unused by the game, synced like the others.
        static readonly Lazy<HeroList> heroes = new(() => Synced<HeroList>("heroes", t => t.Sync()));
        static readonly Lazy<MonsterCardList> monsterCards = new(() => Synced<MonsterCardList>("monsterCards", t => t.Sync()));
        static readonly Lazy<BossCardList> bossCards = new(() => Synced<BossCardList>("bossCards", t => t.Sync()));
        static readonly Lazy<CompanionList> companions = new(() => Synced<CompanionList>("companions", t => t.Sync()));
        static readonly Lazy<UpgradeCardList> upgradeCards = new(() => Synced<UpgradeCardList>("upgradeCards", t => t.Sync()));
        static readonly Lazy<TrinketList> trinkets = new(() => Synced<TrinketList>("trinkets", t => t.Sync()));
        static readonly Lazy<RunList> runs = new(() => Synced<RunList>("runs", t => t.Sync()));
        static readonly Lazy<LoreList> lore = new(() => Synced<LoreList>("lore", t => t.Sync()));
        static readonly Lazy<ItemList> items = new(() => Synced<ItemList>("items", t => t.Sync()));

        /// <summary>
        /// The first read of any of these properties runs that table's download, parse and art
        /// pass, so it can be slow and can throw; later reads return the same asset.
        /// </summary>
        public static AchievementList Achievements => achievements.Value;
        public static CustomerList Customers => customers.Value;
        public static CustomerItemList CustomerItems => customerItems.Value;
        public static IngredientList Ingredients => ingredients.Value;
        public static RecipeList Recipes => recipes.Value;
        public static RitualList Rituals => rituals.Value;
        public static QuestList Quests => quests.Value;
        public static SanctuaryUpgradeList SanctuaryUpgrades => sanctuaryUpgrades.Value;
        public static ShopUpgradeList ShopUpgrades => shopUpgrades.Value;
        public static StationUpgradeList StationUpgrades => stationUpgrades.Value;
        public static TutorialList Tutorials => tutorials.Value;
        public static UnlockableList Unlockables => unlockables.Value;
        public static WitchList Witches => witches.Value;
        public static WitchLineList WitchLines => witchLines.Value;
        public static UITextsWithVariablesList UITexts => uiTexts.Value;
        public static FamiliarList Familiars => familiars.Value;
        public static HeroList Heroes => heroes.Value;
        public static MonsterCardList MonsterCards => monsterCards.Value;
        public static BossCardList BossCards => bossCards.Value;
        public static CompanionList Companions => companions.Value;
        public static UpgradeCardList UpgradeCards => upgradeCards.Value;
        public static TrinketList Trinkets => trinkets.Value;
        public static RunList Runs => runs.Value;
        public static LoreList Lore => lore.Value;
        public static ItemList Items => items.Value;
    }
}
