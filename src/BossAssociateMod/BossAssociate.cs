/*
 * Turns a defeated preset boss into a new recruit. GetBoss makes a fresh actor and has
 * ResetBossDataToNewActor fill it, then adds it to a gang and to the family. Values come from the
 * preset table (GetPresetActorData), from the live boss actor (GetActorData or GetActorDate), from
 * fixed defaults, and from random draws in RandFeature and GetAge. Both lookup helpers return an
 * empty string when data is missing. The face helpers RandFace and RandFaceColor are also used by
 * MakeNewChildren_Patch. All game state lives in DateFile and GameData, and the class keeps only a
 * shared Random.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace BossAssociateMod
{
    internal class BossAssociate
    {
        /// <summary>
        /// Fixed strings written into a new actor. AGE is what GetAge returns when changeHealth is
        /// off.
        /// </summary>
        public struct ACTOR_DEFAULT_VALUE
        {
            public const String FAVAER = "25000";
            public const String MOOD = "50";
            public const String AGE = "500";
        }
        /// <summary>
        /// Property keys passed to SetCharProperty and the lookups, except BASE_HYPOTAXIS and
        /// BASE_HYPOTAXIS_LEVEL, which are the two arguments of AddGangDate in GetBoss.
        /// </summary>
        public struct ACTOR_ID
        {
            public const int FACE_ID = 995;
            public const int NAME_TEXT = 0;
            public const int FAVER = 3;
            public const int MOOD = 4;
            public const int NAME = 5;
            public const int AGE = 11;
            public const int HEALTH = 12;
            public const int MAX_HEALTH = 13;
            public const int SEX = 14;
            public const int CHARM = 15;
            public const int NATURE = 16;
            public const int HYPOTAXIS = 19;
            public const int HYPOTAXIS_LEVEL = 20;
            public const int LASTNAME = 29;
            public const int BASE_HYPOTAXIS = 16;
            public const int BASE_HYPOTAXIS_LEVEL = 9;
        }
        /// <summary>
        /// Mirrors the ACTOR_ID keys and names further ones, FEATURE, GONGFA and PRESET_TEMP, which
        /// match the raw 101, 906 and 997 used elsewhere.
        /// </summary>
        public enum TEMP_ID
        {
            NAME_TEXT = 0,
            FAVAER = 3,
            MOOD = 4,
            NAME = 5,
            AGE = 11,
            HEALTH = 12,
            MAX_HEALTH = 13,
            SEX = 14,
            CHARM = 15,
            NATURE = 16,
            HYPOTAXIS = 19,
            HYPOTAXIS_LEVEL = 20,
            LASTNAME = 29,
            FEATURE = 101,
            GONGFA = 906,
            FACE = 995,
            FACE_COLOR = 996,
            PRESET_TEMP = 997
        }

        /// <summary>
        /// Pool for RandFeature's four distinct picks. RandFeature draws from a copy, so this list
        /// is not changed there.
        /// </summary>
        public static List<int> GOOD_FEATURE = new List<int>()
        { 1,2,3,7,8,9,13,14,15,19,20,21,25,26,27,31,32,33,37,38,39,43,44,45,49,50,51,55,56,57,61,62,63,67,68,69,73,74,75,79,80,81,85,86,87,91,92,93,97,98,99,103,104,105,109,110,111,115,116,117,121,122,123,127,128,129,133,134,135,139,140,141,145,146,147,151,152,153,157,158,159,163,164,165};
        /// <summary>
        /// Pool for RandFeature's single optional pick, taken with a 35 percent chance.
        /// </summary>
        public static List<int> BAD_FEATURE = new List<int>()
        { 6,10,11,12,16,17,18,22,23,24,28,29,30,34,35,36,40,41,42,46,47,48,52,53,54,58,59,60,64,65,66,70,71,72,76,77,78,82,83,84,88,89,90,94,95,96,100,101,102,106,107,108,112,113,114,118,119,120,124,125,126,130,131,132,136,137,138,142,143,144,148,149,150,154,155,156,160,161,162,166,167,168 };

        /// <summary>
        /// Shared System.Random, read only by RandFace; the other random draws use
        /// UnityEngine.Random.
        /// </summary>
        public static Random rnd = new Random();

        /// <summary>
        /// True when the face value has no '|' separator, because Split then returns one part; an
        /// empty value also passes. The patches use this to choose which actors they alter.
        /// </summary>
        public static bool CheckUsedUI(int userId)
        {
            // only me overload the value is string array
            return DateFile.instance.GetActorDate(userId, ACTOR_ID.FACE_ID).Split('|').Length == 1;
        }

        public static int CreateNewActor()
        {
            return DateFile.instance.MakeNewActor();
        }

        /// <summary>
        /// Reads a live actor property, or returns an empty string when HasCharProperty reports the
        /// key absent.
        /// </summary>
        private static string GetActorData(int id, int key)
        {
            string value = "";
            if (GameData.Characters.HasCharProperty(id, key))
            {
                value = DateFile.instance.GetActorDate(id, key);
            }
            return value;
        }

        /// <summary>
        /// Gives the value written to both HEALTH and MAX_HEALTH: the fixed 500 by default, or with
        /// changeHealth on a number from 60 to 99, since UnityEngine's integer Range excludes its
        /// upper bound.
        /// </summary>
        private static string GetAge()
        {
            var age = ACTOR_DEFAULT_VALUE.AGE;
            if (Main.settings.changeHealth)
            {
                age = UnityEngine.Random.Range(60, 100).ToString();
            }
            return age;
        }

        /// <summary>
        /// Creates the actor first, fills all its data, then registers it with the gang constants
        /// 16 and 9 and adds it to the family.
        /// </summary>
        public static void GetBoss(int bossId, int bossPresetId)
        {
            var actorId = CreateNewActor();
            ResetBossDataToNewActor(actorId, bossId, bossPresetId);
            DateFile.instance.AddGangDate(ACTOR_ID.BASE_HYPOTAXIS, ACTOR_ID.BASE_HYPOTAXIS_LEVEL, actorId);
            DateFile.instance.AddActorToFamily(actorId);
        }

        /// <summary>
        /// Reads one key of a preset entry. If either the preset id or the key is missing, it
        /// returns an empty string, which callers store as is.
        /// </summary>
        private static string GetPresetActorData(int id, int key)
        {
            string value = "";
            if (DateFile.instance.presetActorDate.TryGetValue(id, out Dictionary<int, string> dict) && dict.ContainsKey(key))
            {
                value = DateFile.instance.presetActorDate[id][key];
            }
            return value;
        }

        /// <summary>
        /// Draws ids from 10001 to 10499 until one exists in GameData.Characters, then returns that
        /// character's face, so each face comes from an existing character. It keeps drawing for as
        /// long as it misses.
        /// </summary>
        public static string RandFace(int sex, int sexTransfer)
        {
            var randId = rnd.Next(10001, 10500);
            while (!GameData.Characters.HasChar(randId))
            {
                randId = rnd.Next(10001, 10500);
            }
            return DateFile.instance.GetActorDate(randId, BossAssociate.ACTOR_ID.FACE_ID);
        }

        /// <summary>
        /// Joins eight random digits with '|', for example "3|0|7|9|1|4|4|2"; Range(0, 10) yields 0
        /// to 9.
        /// </summary>
        public static string RandFaceColor()
        {
            var tempdata = new String[8];
            for (int i = 0; i < 8; i++)
            {
                tempdata[i] = UnityEngine.Random.Range(0, 10).ToString();
            }
            return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", tempdata);
        }

        /// <summary>
        /// Builds the random tail of the feature list. With a 35 percent chance it takes one
        /// BAD_FEATURE entry, then four GOOD_FEATURE entries, and last one number from 2001 to
        /// 2011. A result could be "6|1|20|33|8|2005", or "1|20|33|8|2005" without the bad pick.
        /// </summary>
        private static string RandFeature()
        {
            var ret = new List<string>();
            if (UnityEngine.Random.Range(0, 100) < 35)
            {
                var bad_index = UnityEngine.Random.Range(0, BAD_FEATURE.Count-1);
                var badId = BAD_FEATURE[bad_index];
                ret.Add(badId.ToString());
            }
            var tempFeature = new List<int>(GOOD_FEATURE);
            for(int i = 0; i < 4; i++)
            {
                var good_index = UnityEngine.Random.Range(0, tempFeature.Count-1);
                ret.Add(tempFeature[good_index].ToString());
                // Removing the taken entry keeps the four good picks distinct.
                tempFeature.RemoveAt(good_index);
            }
            ret.Add((2001 + UnityEngine.Random.Range(0, 11)).ToString());
            return String.Join("|", ret.ToArray());
        }

        /// <summary>
        /// Step order matters. ResetFromBossData writes key 101, which ResetFeature then overwrites
        /// with the built feature string. ActorFeaturesCacheReset runs after every write.
        /// </summary>
        public static void ResetBossDataToNewActor(int actorId, int bossId, int bossPresetId)
        {
            // set some necessary data. job, favor and so on
            GameData.Characters.SetCharProperty(actorId, ACTOR_ID.FACE_ID, GetPresetActorData(bossPresetId, ACTOR_ID.FACE_ID));
            GameData.Characters.SetCharProperty(actorId, ACTOR_ID.FAVER, ACTOR_DEFAULT_VALUE.FAVAER);
            GameData.Characters.SetCharProperty(actorId, ACTOR_ID.MOOD, ACTOR_DEFAULT_VALUE.MOOD);
            // AGE gets the fixed "16", while the GetAge result goes only to HEALTH and MAX_HEALTH
            // below.
            GameData.Characters.SetCharProperty(actorId, ACTOR_ID.AGE, "16");
            var age = GetAge();
            GameData.Characters.SetCharProperty(actorId, ACTOR_ID.HEALTH, age);
            GameData.Characters.SetCharProperty(actorId, ACTOR_ID.MAX_HEALTH, age);
            GameData.Characters.SetCharProperty(actorId, BossAssociate.ACTOR_ID.NAME_TEXT, GetPresetActorData(bossPresetId, BossAssociate.ACTOR_ID.NAME_TEXT));
            GameData.Characters.SetCharProperty(actorId, BossAssociate.ACTOR_ID.NAME, GetPresetActorData(bossPresetId, BossAssociate.ACTOR_ID.NAME));
            // Writes the preset's HYPOTAXIS_LEVEL to the mod log; the same value is stored a few
            // steps below.
            Main.Logger.Log("\n\n" + GetPresetActorData(bossPresetId, ACTOR_ID.HYPOTAXIS_LEVEL));
            GameData.Characters.SetCharProperty(actorId, 6, "0");
            GameData.Characters.SetCharProperty(actorId, ACTOR_ID.SEX, GetPresetActorData(bossPresetId, ACTOR_ID.SEX));
            GameData.Characters.SetCharProperty(actorId, ACTOR_ID.CHARM, GetPresetActorData(bossPresetId, ACTOR_ID.CHARM));
            GameData.Characters.SetCharProperty(actorId, ACTOR_ID.NATURE, GetPresetActorData(bossPresetId, ACTOR_ID.NATURE));
            // The surname is copied from the player's main actor, not from the preset.
            GameData.Characters.SetCharProperty(actorId, ACTOR_ID.LASTNAME, GetActorData(DateFile.instance.MianActorID(), ACTOR_ID.LASTNAME));
            // "16" equals BASE_HYPOTAXIS, the gang value GetBoss passes to AddGangDate.
            GameData.Characters.SetCharProperty(actorId, ACTOR_ID.HYPOTAXIS, "16");
            GameData.Characters.SetCharProperty(actorId, BossAssociate.ACTOR_ID.HYPOTAXIS_LEVEL, GetPresetActorData(bossPresetId, BossAssociate.ACTOR_ID.HYPOTAXIS_LEVEL));
            ResetFromBossData(actorId, bossId);
            ResetFromPreSet(actorId, bossPresetId);
            ResetFeature(actorId, bossId, bossPresetId);
            ResetGongFa(actorId, bossId);
            DateFile.instance.ActorFeaturesCacheReset(actorId);
        }

        /// <summary>
        /// Concatenates three parts: the preset's feature string with every "10001" text replaced
        /// by "9997", then the fixed "|4001|0|", then RandFeature's output. Example: preset
        /// "10001|12" gives "9997|12|4001|0|" followed by the random tail.
        /// </summary>
        private static void ResetFeature(int actorId, int bossId, int bossPresetId)
        {
            string features = GetPresetActorData(bossPresetId, 101).Replace("10001", "9997") + "|4001|0|" + RandFeature();
            GameData.Characters.SetCharProperty(actorId, 101, features);
        }

        /// <summary>
        /// Copies ranges of keys from the live boss. Some go through GetActorDate with the extra
        /// true argument, others through GetActorData, which yields an empty string for absent
        /// keys.
        /// </summary>
        private static void ResetFromBossData(int actorId, int bossId)
        {
            for (int i = 61; i <= 66; i++)
            {
                GameData.Characters.SetCharProperty(actorId, i, DateFile.instance.GetActorDate(bossId, i, true));
            }
            for (int i = 301; i <= 312; i++)
            {
                GameData.Characters.SetCharProperty(actorId, i, GetActorData(bossId, i));
            }
            // Must follow the 301–312 loop, which would otherwise overwrite this new item id with
            // the boss's value.
            GameData.Characters.SetCharProperty(actorId, 305, DateFile.instance.MakeNewItem(73701, 0, 0, 50, 20).ToString());
            GameData.Characters.SetCharProperty(actorId, 551, DateFile.instance.GetActorDate(bossId, 551, true));
            GameData.Characters.SetCharProperty(actorId, 651, DateFile.instance.GetActorDate(bossId, 651, true));
            for (int i = 701; i <= 706; i++)
            {
                GameData.Characters.SetCharProperty(actorId, i, GetActorData(bossId, i));
            }
            for (int i = 901; i <= 905; i++)
            {
                GameData.Characters.SetCharProperty(actorId, i, GetActorData(bossId, i));
            }
            for (int i = 1101; i <= 1111; i++)
            {
                GameData.Characters.SetCharProperty(actorId, i, DateFile.instance.GetActorDate(bossId, i, true));
            }
            for (int i = 81; i <= 86; i++)
            {
                GameData.Characters.SetCharProperty(actorId, i, DateFile.instance.GetActorDate(bossId, i, true));
            }
            for (int i = 92; i <= 98; i++)
            {
                GameData.Characters.SetCharProperty(actorId, i, DateFile.instance.GetActorDate(bossId, i, true));
            }
            // Overwritten later by ResetFeature, which ResetBossDataToNewActor calls after this
            // method.
            GameData.Characters.SetCharProperty(actorId, 101, GetActorData(bossId, 101));
            GameData.Characters.SetCharProperty(actorId, 32, GetActorData(bossId, 32));
            GameData.Characters.SetCharProperty(actorId, 33, GetActorData(bossId, 33));
            GameData.Characters.SetCharProperty(actorId, 81, GetActorData(bossId, 81));
            GameData.Characters.SetCharProperty(actorId, 82, GetActorData(bossId, 82));
            GameData.Characters.SetCharProperty(actorId, 706, GetActorData(bossId, 706));
        }

        /// <summary>
        /// Copies key groups 21–23, 31–37, 41–47, 501–516 and 601–614 from the preset table;
        /// missing keys become empty strings.
        /// </summary>
        private static void ResetFromPreSet(int actorId, int bossPresetId)
        {
            // set some wuxia data
            GameData.Characters.SetCharProperty(actorId, 21, GetPresetActorData(bossPresetId, 21));
            GameData.Characters.SetCharProperty(actorId, 22, GetPresetActorData(bossPresetId, 22));
            GameData.Characters.SetCharProperty(actorId, 23, GetPresetActorData(bossPresetId, 23));
            for (int i = 31; i <= 37; i++)
            {
                GameData.Characters.SetCharProperty(actorId, i, GetPresetActorData(bossPresetId, i));
            }
            for (int i = 41; i <= 47; i++)
            {
                GameData.Characters.SetCharProperty(actorId, i, GetPresetActorData(bossPresetId, i));
            }
            for (int i = 501; i <= 516; i++)
            {
                GameData.Characters.SetCharProperty(actorId, i, GetPresetActorData(bossPresetId, i));
            }
            for (int i = 601; i <= 614; i++)
            {
                GameData.Characters.SetCharProperty(actorId, i, GetPresetActorData(bossPresetId, i));
            }
        }

        /// <summary>
        /// Rebuilds the boss's '|'-separated gongfa list for the new actor, where the id of each
        /// entry is the part before '&amp;'. Walking from the end reverses the order and drops ids
        /// 170000–170010, which are also removed from the boss's actorGongFas entry. Example:
        /// "150001&amp;3|170002&amp;1|150002&amp;5" yields "150002&amp;5|150001&amp;3". The last
        /// line gives the new actor the boss's actorGongFas entry after those removals.
        /// </summary>
        private static void ResetGongFa(int actorId, int bossId)
        {
            List<string> gongfas = GetActorData(bossId, 906).Split('|').ToList();
            string result = "";
            var temp = DateFile.instance.actorGongFas[bossId];
            for (int i = gongfas.Count - 1; i > -1; i--)
            {
                var gongfaId = int.Parse(gongfas[i].Split('&')[0]);
                if (gongfaId >= 170000 && gongfaId <= 170010)
                {
                    DateFile.instance.actorGongFas[bossId].Remove(gongfaId);
                    continue;
                }
                result += gongfas[i] + '|';
            }
            // Strips the trailing '|' added after the last kept entry.
            GameData.Characters.SetCharProperty(actorId, 906, result.Substring(0, result.Length - 1));
            DateFile.instance.actorGongFas[actorId] = DateFile.instance.actorGongFas[bossId];
        }
    }
}
