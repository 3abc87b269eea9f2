/*
 * Loads the localized texts for the system language from an XML resource at startup and serves
 * them by key. Each child of the root "Texts" node that has attributes becomes an entry: the
 * element name is the key and the first attribute's value is the text. Elements named
 * LoadingScreenAdvice go into a separate ordered list instead of the dictionary.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Common.Debug;
using System.Xml;
using GameClient;

public class LocalizationManager : MonoBehaviour
{
    #region static fields, protected fileds, public fields, properties
    /// <summary>
    /// Tag name for localization files that contain loading screen advices.
    /// </summary>
    private const string ADVICES_TEXTS_TAG_NAME = "LoadingScreenAdvice";
	/// <summary>
	/// Format text returned for a missing key, with the key in place of {0}.
	/// </summary>
	private string missingTextString = "Localized '{0}' not found";
	public static LocalizationManager instance;
    /// <summary>
    /// A list of advices texts for loading screen.
    /// This representation is comfortable for easy access with 'Next' button: could get next node in a fast way.
    /// </summary>
    public LinkedList<string> loadingScreenAdvicesTexsts;
    #endregion

    #region private fileds
    private Dictionary<string, string> localizedText;
    #endregion
    #region MonoBehaviour methods
    void Awake()
	{
		// The first instance becomes the shared one. Later instances destroy their game object.
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);

		// Builds a path such as "Localization/Russian" from the language enum's name.
		LoadLocalizedText("Localization/" + SetLanguage());
	}
	#endregion
	#region private methods

	void LoadLocalizedText(string filePath)
	{
		// Both collections are recreated before loading. A missing file therefore leaves them
		// empty, and every lookup falls back to the missing-text format.
		localizedText = new Dictionary<string, string>();
        loadingScreenAdvicesTexsts = new LinkedList<string>();

        TextAsset locfile = new TextAsset();
		locfile = Resources.Load<TextAsset>(filePath);
        if (locfile == null)
        {
            ClientMonitor.logger.Error(LogTag.Localization, "Cannot find localization file! Path: " + filePath, 0);
            return;
        }
        XmlDocument laguageFile = new XmlDocument();
        // With no resolver, the parser does not fetch external DTDs or entities.
        laguageFile.XmlResolver = null;
        laguageFile.LoadXml(locfile.text);
        XmlNode languageNode = laguageFile.SelectSingleNode("Texts");
        if (languageNode == null)
        {
            // A file without a root "Texts" node stops loading with an exception instead of
            // continuing with an empty dictionary.
            throw new NullReferenceException("File '" + filePath + "' doesn't have node 'Texts'");
        }

        foreach (XmlNode node in languageNode.ChildNodes)
        {
            // Comments and plain text nodes have no attributes, so they are skipped here.
            if (node.Attributes == null || node.Attributes.Count == 0)
            {
                continue;
            }
            // The first element with a given name wins. Later ones are logged and skipped.
            if (localizedText.ContainsKey(node.Name))
            {
                ClientMonitor.logger.Warning(LogTag.Localization, "Localization key dublicated! Path: " + filePath + ", key " + node.Name, 0);
                continue;
            }
            if (node.Name != ADVICES_TEXTS_TAG_NAME)
            {
                localizedText.Add(node.Name, node.Attributes[0].Value);
            }
            else
            {
                loadingScreenAdvicesTexsts.AddLast(node.Attributes[0].Value);
            }
        }
        ClientMonitor.logger.Log(LogTag.Localization, "Data loaded, dictionary contains: " + localizedText.Count + " entries", 0);
    }

	public string GetLocalizedValue(string key)
	{
		// Example: for a missing key "menu", a warning is logged and "Localized 'menu' not found"
		// is returned.
		if (localizedText.ContainsKey(key))
			return localizedText[key];
		ClientMonitor.logger.Warning(LogTag.Localization, "Localized text doesn't found! Key = " + key, 0);
		return String.Format(missingTextString, key);
	}

    /// <summary>
    /// Language setter and OS language getter
    /// </summary>
    SystemLanguage SetLanguage()
	{
        ClientMonitor.logger.Log(LogTag.Localization, "System language: " + Application.systemLanguage, 0);
        // Russian keeps Russian. Every other system language, English included, falls back to
        // English.
        switch (Application.systemLanguage)
		{
			case SystemLanguage.Russian: return SystemLanguage.Russian;
			case SystemLanguage.English: return SystemLanguage.English;
			default: return SystemLanguage.English;
		}

	}
	#endregion

}
