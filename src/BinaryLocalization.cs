/*
 * The localisation table as the game loads it: the languages, and for each string ID one text per
 * language, in the order of Languages. The shape of the Localization asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BinaryLocalization
{
    [Serializable]
    public class LocalizationEntry
    {
        public string ID;
        public List<string> Localized = new List<string>();
    }

    public List<SystemLanguage> Languages = new List<SystemLanguage>();
    public List<LocalizationEntry> LocalizationDictionary = new List<LocalizationEntry>();
}
