using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;
using UnityEngine;

using Melnoro.Utilities;


/* The translator loads two things. First, it loads the Languages.xml from
 * resources: /Resources/Translations/Languages.xml This maps language keys
 * like "eng" to a display name like "English." Second, it loads the
 * XML dictionaries from /Resources/Translations/<language_key>. 
 * The language key comes saved from PlayerPrefs or is "eng" if they
 * have not played the game in this locale yet. It reads each
 * value from the XML. When code needs to display a string, it
 * calls the GetValue method with the English string and gets the
 * value. If there is no such string it uses the English string
 * as the value. */

public class PosTranslator
{
    private static StringDictionary languageMap;
    private static StringDictionary translationDictionary;
	private static Dictionary<string, string> textureDictionary = new Dictionary<string, string>();

    private static object translationLock;

    private static string currentLanguage;

    static PosTranslator()
    {
        // Runs on first use of the class. Languages.xml maps keys to display names, and a missing
        // file yields an empty map.
        XmlDocument doc = PosXml.LoadXmlDocument("Translations/Languages");
        if (doc == null)
        {
            languageMap = new StringDictionary();
        }
        else
        {
            languageMap = PosXml.ReadTranslationDictionary(doc.DocumentElement);
        }
        //Delete any languages from the language map if we don't have a Dictionary in that folder.
        List<string> keys = GetLanguageKeys();
        foreach (string key in keys)
        {
            Object attempt = Resources.Load("Translations/" + key + "/Dictionary");
            if (attempt == null)
            {
                languageMap.Remove(key);
                continue;
            }
        }
        // The lock is created before Refresh, which uses it inside LoadDictionary.
        translationLock = new object();
        Refresh();
    }

	public static List<string> GetLanguageKeys()
	{
		List<string> list = new List<string>();
		foreach (string key in languageMap.Keys)
		{
			list.Add(key);
		}
		list.Sort();
		return list;
	}

	public static string GetLanguage(string languageKey)
	{
		// StringDictionary returns null for an unknown key and throws nothing; its keys are also
		// stored lowercased.
		return languageMap[languageKey];
	}

    public static void Refresh()
    {
		//Never went with the multilanguage approach, so just hardcode language if it's not valid.
		if (!GetLanguageKeys().Contains(PosPrefsManager.GetGameplayLanguage()))
		{
			PlayerPrefs.SetString("Gameplay_Language", "eng");
		}
		LoadDictionary(PosPrefsManager.GetGameplayLanguage());
    }

	private static void LoadDictionary(string folderName)
	{
		lock (translationLock)
		{
			// Dictionary text is looked up by its English string.
			XmlDocument doc = PosXml.LoadXmlDocument("Translations/" + folderName + "/Dictionary");
			if (doc == null)
			{
				translationDictionary = new StringDictionary();
				// With no dictionary, the texture map from the previous language stays in place
				// and the English fallback is skipped.
				return;
			}
			else
			{
				translationDictionary = PosXml.ReadTranslationDictionary(doc.DocumentElement);
			}
			// English entries fill the gaps, so a partial translation still returns English for
			// missing keys.
			XmlDocument englishDoc = PosXml.LoadXmlDocument("Translations/eng/Dictionary");
			if (englishDoc != null)
			{
				StringDictionary englishTranslations = PosXml.ReadTranslationDictionary(englishDoc.DocumentElement);
				foreach (string key in englishTranslations.Keys)
				{
					if (!translationDictionary.ContainsKey(key))
					{
						translationDictionary.Add(key, englishTranslations[key]);
					}
				}
			}
			XmlDocument textureDoc = PosXml.LoadXmlDocument("Translations/" + folderName + "/TextureDictionary");
			// The texture map is rebuilt on every load, so textures from the old language never
			// linger.
			textureDictionary = new Dictionary<string, string>();
			if (textureDoc == null)
			{
				return;
			}
			StringDictionary textureTranslations = PosXml.ReadTranslationDictionary(textureDoc.DocumentElement);
			foreach (string key in textureTranslations.Keys)
			{
				string texturePath = "Translations/" + folderName + "/" + textureTranslations[key];
				textureDictionary.Add(key, texturePath);
			}
		}
	}

	public static string GetValue(string key)
	{
		// The key itself is the fallback, so untranslated English text shows unchanged.
		return GetValue(key, key);
	}

	public static string GetValue(string key, string defaultValue)
	{
		lock (translationLock)
		{
			// Unknown keys return null here, which selects the default value.
			string value = translationDictionary[key];
			if (value == null)
			{
				return defaultValue;
			}
			else
			{
				return value;
			}
		}
	}

	public static bool HasKey(string key)
	{
		lock (translationLock)
		{
			return translationDictionary.ContainsKey(key);
		}
	}

	public static bool HasValue(string val)
	{
		lock (translationLock)
		{
			return translationDictionary.ContainsValue(val);
		}
	}

	public static bool HasTexture(string key)
	{
		lock (translationLock)
		{
			// Texture keys are lowercased to match StringDictionary, which stores its keys in
			// lowercase.
			return textureDictionary.ContainsKey(key.ToLower());
		}
	}

	public static Texture GetTexture(string key)
	{
		lock (translationLock)
		{
			// Throws KeyNotFoundException if the key is absent, so check HasTexture first.
			return Resources.Load(textureDictionary[key.ToLower()], typeof(Texture)) as Texture;
		}
	}

	public static Texture2D GetTexture2D(string key)
	{
		lock (translationLock)
		{
			return Resources.Load(textureDictionary[key.ToLower()], typeof(Texture2D)) as Texture2D;
		}
	}
}
