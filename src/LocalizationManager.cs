/*
 * Turns string IDs into text of the system language, English when the table lacks that language.
 * The table ships as the Localization data file; an ID it doesn't hold comes back unchanged.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

public class LocalizationManager : Singleton<LocalizationManager>
{
    public BinaryLocalization Table;
    private Dictionary<string, string> strings;

    private void InitOnAwake()
    {
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        Table = JsonSerializer.Deserialize<BinaryLocalization>(asset.text, new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() },
        });

        int language = Table.Languages.IndexOf(Application.systemLanguage);
        if (language < 0)
            language = Mathf.Max(0, Table.Languages.IndexOf(SystemLanguage.English));

        strings = new Dictionary<string, string>();
        foreach (BinaryLocalization.LocalizationEntry entry in Table.LocalizationDictionary)
            if (language < entry.Localized.Count)
                strings[entry.ID] = entry.Localized[language];
    }

    public bool HasLocalization(string key)
    {
        return key != null && strings.ContainsKey(key);
    }

    public string Localize(string key)
    {
        string text;
        if (key != null && strings.TryGetValue(key, out text))
            return text;
        return key ?? string.Empty;
    }
}
