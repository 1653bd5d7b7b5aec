/*
 * Brings an older JSON save up to GameVersion. The constructor reads the file's version number
 * and, when the file exists, runs Migrate, which invokes the applicable MigrationN methods and
 * then saves through the GameDataManager. The migrations edit the live game data held by
 * GameSingleton, not the parsed JSON: they remove items, record enigmas and send objects in listed
 * levels back to their origin level. Migration9 stores GameVersion as the new version.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using SimpleJSON;

namespace Goetia
{
    public class Migrations {
        /// <summary>
        /// Current save format version; any save below it needs migrating.
        /// </summary>
        public const int GameVersion = 10;
        public int SaveVersion;
        string fileName;
        JSONNode data;

        /// <summary>
        /// fn is the save file path. Constructing the object does all the work, so creating a
        /// Migrations for an existing file migrates and saves at once.
        /// </summary>
        public Migrations(string fn) {
            // With no file nothing is loaded, so SaveVersion stays 0 and NeedMigration reads true.
            if (File.Exists(fn)) {
                this.fileName = fn;
                LoadData();
                Migrate();
            }
        }

        /// <summary>
        /// Compares the version read from the file; Migrate does not change SaveVersion, so this
        /// still reflects the file as loaded.
        /// </summary>
        public bool NeedMigration
        {
            get
            {
                return SaveVersion < GameVersion;
            }
        }

        /// <summary>
        /// Reads the whole file as UTF-8 and parses it with SimpleJSON; the reader is disposed
        /// before the version is read.
        /// </summary>
        private void LoadData()
        {
            using (StreamReader reader = new StreamReader(fileName, Encoding.UTF8))
            {
                String content = reader.ReadToEnd();
                this.data = JSONNode.Parse(content);
            }
            // int.Parse throws a FormatException if the version entry is not an integer string,
            // which aborts the constructor before any migration.
            SaveVersion = int.Parse(data["version"]);
        }

        public void Migrate() {
            // Calls MigrationN by reflection for each N from SaveVersion to GameVersion - 1. For
            // example, a save at version 8 runs Migration8, then Migration9. A version without a
            // public MigrationN (those below 6) has nothing to migrate and is skipped.
            // Each migration also calls the next one directly.
            for (int i = SaveVersion; i<GameVersion; i++) {
                // GetMethod with a name searches public methods only, so each MigrationN must stay
                // public to be found.
                MethodInfo migration = this.GetType().GetMethod("Migration" + i);
                if (migration != null)
                    migration.Invoke(this, null);
            }
            // Saving happens once, after all migrations, and writes the level the manager
            // currently holds.
            Save();
        }

        /// <summary>
        /// Removes one item and records follow-up enigmas for saves whose prerequisite enigmas are
        /// already done, then chains into Migration7.
        /// </summary>
        public void Migration6() {
            RemoveItem("02_03_foret1_OBJETS.boite-cachee");
            // Each AddEnigma depends only on its own IsEnigmaDone check, so these blocks are
            // independent of one another.
            if (IsEnigmaDone("02_11_CAVERNE_E02"))
                AddEnigma("02_11_CAVERNE_E02-S-");
            if (IsEnigmaDone("04_11_cave-cachee_OBJETS.glowworm_E01"))
            {
                AddEnigma("04_11_cave-cachee_OBJETS.glowworm_E01-T-");
                AddEnigma("04_11_cave-cachee_OBJETS.glowworm_E02-T-");
            }

            if (IsEnigmaDone("01_13_BILLARD_E01-S-"))
                AddEnigma("01_13_BILLARD_E01-T-");

            if (IsEnigmaDone("01_27_BUREAU-IMPROVISE_E03"))
                AddEnigma("01_27_BUREAU-IMPROVISE_E02b");
            Migration7();
        }

        public void Migration7()
        {
            string[] levelName6to15 = {
                "01_17_CAVE-A-VIN",
                "01_18_ESCALIER-CAVE",
                "01_19_CAVE-AUTEL",
                "04_01_DESCENTE1",
                "04_02_ARCHIVES",
                "04_03_COULOIR-BUNKER",
                "04_04_ECHELLE",
                "04_05_ATELIER-ALCHIMIE",
                "04_06_CIMETIERE-SOUTERRAIN",
                "04_07_SANCTUAIRE",
                "04_08_DESCENTE2",
                "04_09_CAVERNE",
                "04_10_RUINE",
                "04_11_CAVERNE-CACHEE",
                "04_12_SALLE-DES-STATUES",
                "04_13_CATACOMBES"
            };

            // Items listed here keep their current level; every other object found in the listed
            // levels is sent back to its origin level.
            List<string> olderDesignItemIds = new List<string>();
            olderDesignItemIds.Add("01_17_cave-a-vin_OBJETS.bidon");
            olderDesignItemIds.Add("04_02_archives_OBJETS.medaillon");
            olderDesignItemIds.Add("04_12_salle-des-statues_OBJETS.amulette");
            olderDesignItemIds.Add("04_11_cave-cachee_OBJETS.stone-worm");
            olderDesignItemIds.Add("04_11_cave-cachee_OBJETS.stone");
            olderDesignItemIds.Add("04_11_cave-cachee_OBJETS.glowworm_E01");
            olderDesignItemIds.Add("04_10_ruine_OBJETS.ring");
            olderDesignItemIds.Add("04_10_ruine_OBJETS.calque");
            olderDesignItemIds.Add("04_10_ruine_OBJETS.boite-magnesium");
            olderDesignItemIds.Add("04_07_sanctuaire_OBJETS.fusible");
            olderDesignItemIds.Add("04_05_atelier-alchimie_OBJETS.flask");
            olderDesignItemIds.Add("04_05_atelier-alchimie_OBJETS.book");

            // Objects are read from and written back to the running GameDataManager, so the game
            // data must already be loaded when migrations run.
            GameDataManager manager = GameSingleton.Instance.GameDataManager;

            List<BaseObjectData> objects = new List<BaseObjectData>();

            // Objects are gathered level by level and passed to UpdateObjects in one batch after
            // the loop.
            for (int i = 0; i < levelName6to15.Length; i++)
            {
                List<BaseObjectData> itemsInLevel = manager.GetObjectInLevel(levelName6to15[i]);
                for (int j = 0; j < itemsInLevel.Count; j++)
                {
                    // Matching uses exact, case-sensitive string equality on prefabName, so ids
                    // must match the stored prefab names exactly.
                    if (!olderDesignItemIds.Contains(itemsInLevel[j].prefabName))
                    {
                        itemsInLevel[j].currentLevel = itemsInLevel[j].originLevel;
                        objects.Add(itemsInLevel[j]);
                    }
                }
            }

            manager.UpdateObjects(objects);

            Migration8();
        }

        public void Migration8()
        {
            string[] upLevels = {
                "02_09_SS-SOL-TOUR",
                "02_10_TUNNEL-INONDE",
                "02_11_CAVERNE-CACHEE",
                "02_12_SALLE-DES-COFFRES",
                "02_13_PUITS",
                "02_17_CAVERNE-VEGETALE"
            };

            string[] lowLevels = {
                "02_15_TOMBEAU", "02_14_TOUR-SOMMET", "02_08_TOUR", "02_07_SACRISTIE", "02_05_NEF-EGLISE"
            };

            List<string> objectsOlderVersion1 = new List<string>();
            objectsOlderVersion1.Add("02_06_sacristie_OBJETS.gaffe");
            objectsOlderVersion1.Add("02_08_tour_OBJETS.chiffon_E01");
            objectsOlderVersion1.Add("02_08_tour_OBJETS.drapeau-torche");
            List<string> objectsOlderVersion2 = new List<string>();
            objectsOlderVersion2.Add("02_12_salle-des-coffres_OBJETS.chandelier");
            objectsOlderVersion2.Add("02_13_puits-de-lumiere_z1_branche");
            objectsOlderVersion2.Add("02_feuille-symbole_WW");
            objectsOlderVersion2.Add("01_feuille-symbole");

            string newEnigmaSo2 = "02_14_TOUR-SOMMET_E04";
            string newEnigmaTa2 = "02_13_PUITS_E01";

            GameDataManager manager = GameSingleton.Instance.GameDataManager;

            List<BaseObjectData> objects = new List<BaseObjectData>();

            // If either of these enigmas is already recorded, no object is moved; Migration9 still
            // runs.
            if (!manager.Enigmas.Contains(newEnigmaSo2) && !manager.Enigmas.Contains(newEnigmaTa2))
            {
                // Only objects named in objectsOlderVersion1 are reset within upLevels, and only
                // those in objectsOlderVersion2 within lowLevels; one UpdateObjects call then
                // applies both sets.
                for (int i = 0; i < upLevels.Length; i++)
                {
                    List<BaseObjectData> itemsInLevel = manager.GetObjectInLevel(upLevels[i]);
                    for (int j = 0; j < itemsInLevel.Count; j++)
                    {
                        if (objectsOlderVersion1.Contains(itemsInLevel[j].prefabName))
                        {
                            itemsInLevel[j].currentLevel = itemsInLevel[j].originLevel;
                            objects.Add(itemsInLevel[j]);
                        }
                    }
                }
                for (int i = 0; i < lowLevels.Length; i++)
                {
                    List<BaseObjectData> itemsInLevel = manager.GetObjectInLevel(lowLevels[i]);
                    for (int j = 0; j < itemsInLevel.Count; j++)
                    {
                        if (objectsOlderVersion2.Contains(itemsInLevel[j].prefabName))
                        {
                            itemsInLevel[j].currentLevel = itemsInLevel[j].originLevel;
                            objects.Add(itemsInLevel[j]);
                        }
                    }
                }
                manager.UpdateObjects(objects);
            }
            Migration9();
        }

        public void Migration9()
        {
            // Same pattern as Migration8, for a single level and two items, skipped once the
            // enigma below is recorded.
            string[] upLevels = { "02_15_TOMBEAU" };
            List<string> objectsOlderVersion = new List<string>();
            objectsOlderVersion.Add("02_06_sacristie_OBJETS.gaffe");
            objectsOlderVersion.Add("02_08_tour_OBJETS.drapeau-torche");

            string newEnigmaPa1 = "02_05_NEF-EGLISE_E01";

            GameDataManager manager = GameSingleton.Instance.GameDataManager;

            List<BaseObjectData> objects = new List<BaseObjectData>();

            if (!manager.Enigmas.Contains(newEnigmaPa1))
            {
                for (int i = 0; i < upLevels.Length; i++)
                {
                    List<BaseObjectData> itemsInLevel = manager.GetObjectInLevel(upLevels[i]);
                    for (int j = 0; j < itemsInLevel.Count; j++)
                    {
                        if (objectsOlderVersion.Contains(itemsInLevel[j].prefabName))
                        {
                            itemsInLevel[j].currentLevel = itemsInLevel[j].originLevel;
                            objects.Add(itemsInLevel[j]);
                        }
                    }
                }
                
                manager.UpdateObjects(objects);
            }

            // Runs whether or not objects were moved, so whenever Migration9 runs the stored
            // version becomes 10.
            manager.UpdateVersion(GameVersion);
        }

        private void Save() {
            GameDataManager manager = GameSingleton.Instance.GameDataManager;
            manager.SaveGame(manager.currentLevel);
        }

        private bool IsItemDiscovered(string itemID)
        {
            return true;
        }

        private void RemoveItem(String itemID)
        {
            // Deletes the object by id through the manager.
            GameSingleton.Instance.GameDataManager.RemoveObject(itemID);
        }

        /// <summary>
        /// True when the id is in the manager's recorded Enigmas collection.
        /// </summary>
        private bool IsEnigmaDone(String enigmaID)
        {
            return GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigmaID);
        }

        private void RemoveEnigma(String enigmaID)
        {
        }

        /// <summary>
        /// Records the enigma id through GameDataManager.UpdateEnigma.
        /// </summary>
        private void AddEnigma(string enigmaID)
        {
            GameSingleton.Instance.GameDataManager.UpdateEnigma(enigmaID);
        }

        private void RenameEnigma(String fromEnigmaID, String toEnigmaID)
        {
            RemoveEnigma(fromEnigmaID);
            AddEnigma(toEnigmaID);
        }

        private bool IsCutsceneScene(string cutsceneID)
        {
            return false;
        }

        private void RemoveCutscene(String cutsceneID)
        {
        }
    }
}
