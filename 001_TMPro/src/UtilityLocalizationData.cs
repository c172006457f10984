/*
 * Holds localized text tables per LocalizationManager.UtilityType and resolves entries by numeric
 * ID or by a field value. Add turns a parsed table's column headers into BaseLocalization.Info
 * categories, then LocalizationObject.Add replaces that type's entries with one BaseLocalization
 * per valid row, keyed by the row's ID cell. Each BaseLocalization keeps the row's non-empty cells
 * by category and answers GetInfo through a fallback chain between related fields.
 * GetLocalizationObject creates an empty table the first time a type is requested, so lookups on
 * an unloaded type find nothing rather than throwing. CharacterInfoLines holds lists of IDs per
 * situation and picks one at random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class UtilityLocalizationData
{
    [Serializable]
    public class CharacterInfoLines : EnumDictionary<CharacterInfoKey, LocalizationList>
    {
        /// <summary>
        /// Chooses uniformly among the IDs for the key. Random.Range with int arguments excludes
        /// the upper bound, so a list of 3 yields index 0, 1 or 2, and an empty list gives null.
        /// </summary>
        public LocalizationInfo GetInfoLine(CharacterInfoKey type)
        {
            var keys = this[type];

            if (keys.list.Count > 0)
            {
                int id = keys.list[UnityEngine.Random.Range(0, keys.list.Count)];

                return new LocalizationInfo(LocalizationManager.UtilityType.Info_Lines, id, UtilityLocalizationData.BaseLocalization.Info.Text);
            }
            return null;
        }
    }

    public enum CharacterInfoKey
    {
        Key_Required,
        Locked,
        Blocked,
        Broken,
        Puzzle,
        Solved,
        Uninteresting,
        Empty
    }

    [Serializable]
    public class LocalizationList
    {
        /// <summary>
        /// IDs into the Info_Lines table; GetInfoLine draws from this list.
        /// </summary>
        public List<int> list = new List<int>();
    }

    /// <summary>
    /// One table per utility type, filled lazily by GetLocalizationObject.
    /// </summary>
    public Dictionary<LocalizationManager.UtilityType, LocalizationObject> localizations = new Dictionary<LocalizationManager.UtilityType, LocalizationObject>();

    public int GetLocalizationID(LocalizationManager.UtilityType type, string key)
    {
        return GetLocalizationObject(type).GetID(key);
    }

    public BaseLocalization GetLocalization(LocalizationManager.UtilityType type, int id)
    {
        LocalizationObject localizationObject = GetLocalizationObject(type);

        return localizationObject.GetLocalization(id);
    }

    public BaseLocalization GetLocalization(LocalizationManager.UtilityType type, string id)
    {
        LocalizationObject localizationObject = GetLocalizationObject(type);

        return localizationObject.GetLocalization(id);
    }

    public LocalizationObject GetLocalizationObject(LocalizationManager.UtilityType type)
    {
        LocalizationObject localizationObject;

        // An unknown type gets an empty LocalizationObject stored for it, so later Add calls and
        // lookups share the same instance.
        if (!localizations.TryGetValue(type, out localizationObject))
        {
            localizationObject = new LocalizationObject();

            localizations.Add(type, localizationObject);
        }

        return localizationObject;
    }

    public int FindLocalization(LocalizationManager.UtilityType type, string id, BaseLocalization.Info searchType = BaseLocalization.Info.Key)
    {
        LocalizationObject localizationObject = GetLocalizationObject(type);

        return localizationObject.FindID(id, searchType);
    }

    public void Add(LocalizationManager.UtilityType utilityType, LocalizationManager.ParsedInfo parsedInfo)
    {
        // Headers are mapped to categories before the rows are added, since each row cell is
        // stored under the category at the same position.
        BaseLocalization.Info[] categories = ParseCategories(parsedInfo.m_categories);

        LocalizationObject localizationObject = GetLocalizationObject(utilityType);

        localizationObject.Add(parsedInfo.m_mainText, categories);
    }

    private BaseLocalization.Info[] ParseCategories(string[] categoriesText)
    {
        var categories = new BaseLocalization.Info[categoriesText.Length];

        for (int i = 0; i < categoriesText.Length; i++)
        {
            categories[i] = ParseCategory(categoriesText[i]);
        }

        return categories;
    }

    private BaseLocalization.Info ParseCategory(string categoryText)
    {
        try
        {
            // Matching ignores case, so "name_plural" maps to Name_Plural. An unrecognised header
            // becomes Non, and its cells are kept under Non instead of failing the whole load.
            return (BaseLocalization.Info)Enum.Parse(typeof(BaseLocalization.Info), categoryText, true);
        }
        catch
        {
            return BaseLocalization.Info.Non;
        }
    }

    public class LocalizationObject
    {
        public Dictionary<int /* ID */, BaseLocalization> locList = new Dictionary<int, BaseLocalization>();

        public void Add(string[][] mainText, BaseLocalization.Info[] categories)
        {
            // Clearing first means each call replaces the type's entries rather than merging with
            // them.
            locList.Clear();

            var idIndex = -1;

            // Only the first ID column counts. Without one, idIndex stays -1, GetText returns an
            // empty string, and every row parses to 0 and is dropped.
            for (int i = 0; i < categories.Length; i++)
            {
                if (categories[i] == BaseLocalization.Info.ID)
                {
                    idIndex = i;
                    break;
                }
            }

            for (int i = 0; i < mainText.Length; i++)
            {
                var line = mainText[i];

                int id = ParseInt(GetText(line, idIndex));

                // A row is kept only when all three hold: its ID parses as a non-zero int, the ID
                // was not already seen (the first row wins), and the row has exactly one cell per
                // header. With headers ID, Key and Text, the row 12, door, Closed stores Key and
                // Text under 12, while a two-cell row is skipped.
                if (id != 0)
                {
                    if (!locList.ContainsKey(id))
                    {
                        if (categories.Length == line.Length)
                        {
                            locList.Add(id, new BaseLocalization(categories, line));
                        }
                    }
                }
            }
        }

        private int ParseInt(string text)
        {
            int result;

            int.TryParse(text, out result);

            return result;
        }

        private string GetText(string[] line, int index)
        {
            if (index >= 0 && index < line.Length)
            {
                return line[index];
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The index is a position in the dictionary's key enumeration; ElementAt walks from the
        /// start, and an index outside the range throws.
        /// </summary>
        public int GetID(int index)
        {
            return locList.Keys.ElementAt(index);
        }

        /// <summary>
        /// Inverse of GetID(int): returns the position of id in key enumeration order, or -1 when
        /// it is absent.
        /// </summary>
        public int GetIndex(int id)
        {
            int i = -1;

            foreach (var key in locList.Keys)
            {
                i++;

                if (key == id)
                {
                    return i;
                }
            }
            return -1;
        }

        public string[] GetPathList()
        {
            var paths = new List<string>(locList.Count);

            foreach (var locPair in locList)
            {
                // Builds Path/Key_ID, so Path ui, Key door and ID 12 give ui/door_12. Neither
                // field has a fallback, and a missing one contributes an empty string to the
                // concatenation.
                var path = locPair.Value.GetInfo(BaseLocalization.Info.Path) + "/" + locPair.Value.GetInfo(BaseLocalization.Info.Key) + "_" + locPair.Key;

                paths.Add(path);
            }

            return paths.ToArray();
        }

        public BaseLocalization GetLocalization(int id)
        {
            BaseLocalization localization;

            if (locList.TryGetValue(id, out localization))
            {
                return localization;
            }

            return null;
        }

        public BaseLocalization GetLocalization(string name)
        {
            // GetID returns -1 when nothing matches, so the result is null unless an entry was
            // stored under -1.
            int id = GetID(name);

            return GetLocalization(id);
        }

        /// <summary>
        /// Keeps the existing entry when the key is already present, matching the first-row-wins
        /// rule of the table load.
        /// </summary>
        public void Add(int key, BaseLocalization item)
        {
            if (!locList.ContainsKey(key))
            {
                locList.Add(key, item);
            }
        }

        /// <summary>
        /// Linear search comparing each entry's Key with the current culture, ignoring case. The
        /// first match in enumeration order wins and its ID is returned; otherwise the result is
        /// -1.
        /// </summary>
        public int GetID(string key)
        {
            int index = -1;

            int i = -1;

            foreach (var loc in locList.Values)
            {
                i++;

                if (string.Equals(loc.GetInfo(BaseLocalization.Info.Key), key, StringComparison.CurrentCultureIgnoreCase))
                {
                    index = i;
                    break;
                }
            }

            if(index != -1)
            {
                return locList.Keys.ElementAt(index);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Same search as GetID(string) but on any field. Because GetInfo applies fallbacks,
        /// searching Name_Plural also matches entries whose only name text is in Name or Key.
        /// </summary>
        public int FindID(string query, BaseLocalization.Info searchType = BaseLocalization.Info.Key)
        {
            int index = -1;
            int i = -1;

            foreach (var loc in locList.Values)
            {
                i++;

                if (string.Equals(loc.GetInfo(searchType), query, StringComparison.CurrentCultureIgnoreCase))
                {
                    index = i;
                    break;
                }
            }

            if (index != -1)
            {
                return locList.Keys.ElementAt(index);
            }
            else
            {
                return -1;
            }
        }
    }

    public class BaseLocalization
    {
        public enum Info
        {
            Non,
            Path,
            Name,
            Name_Plural,
            Name_Past,
            Name_Long,
            Name_Long_Plural,
            Name_Long_Past,
            Text,
            Description,
            ID,
            Key
        }

        public Dictionary<Info, string> infoTexts;

        public BaseLocalization(Info[] categories, string[] line)
        {
            infoTexts = new Dictionary<Info, string>();

            for (int i = 0; i < categories.Length; i++)
            {
                // The ID is kept only as the dictionary key, so GetInfo(Info.ID) returns null.
                // line must be at least as long as categories, which the table load ensures by
                // requiring equal lengths.
                if (categories[i] != Info.ID)
                {
                    AddText(categories[i], line[i]);
                }
            }
        }

        /// <summary>
        /// Empty cells are not stored so GetInfo falls back to a related field; a repeated column
        /// name keeps the first non-empty cell.
        /// </summary>
        private void AddText(Info info, string text)
        {
            if (!string.IsNullOrEmpty(text) && !infoTexts.ContainsKey(info))
            {
                // Cells are converted once when stored, so GetInfo returns the converted text.
                text = FoMRichText.ConvertToUnityText(text);

                infoTexts.Add(info, text);
            }
        }

        public string GetInfo(Info infoType)
        {
            infoType = GetValidKey(infoType);

            string text;

            // TryGetValue leaves text null when the resolved key is absent, so callers get null
            // rather than an exception.
            infoTexts.TryGetValue(infoType, out text);

            return text;
        }

        private Info GetValidKey(Info infoType)
        {
            // The fallback applies only to a missing key, and it recurses: Name_Long_Plural goes
            // to Name_Long, then Name, then Key, while Description goes to Text. If the last key
            // is missing too it is still returned, and the lookup yields null. Path, Text, Key, ID
            // and Non have no fallback.
            if (!infoTexts.ContainsKey(infoType))
            {
                switch (infoType)
                {
                    case Info.Name:
                        return GetValidKey(Info.Key);
                    case Info.Name_Plural:
                    case Info.Name_Past:
                    case Info.Name_Long:
                        return GetValidKey(Info.Name);
                    case Info.Name_Long_Plural:
                    case Info.Name_Long_Past:
                        return GetValidKey(Info.Name_Long);
                    case Info.Description:
                        return GetValidKey(Info.Text);
                    default:
                        break;
                }
            }

            return infoType;
        }
    }
}
