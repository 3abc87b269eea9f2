/*
 * Shows a version label in the main menu. Awake finds the label and its background image, then
 * loads a version XML file from the configured resource URL. When the file parses, its root text
 * goes into the label and the image is activated.
 */
using System;
using GameClient.Resources;
using System.Xml;
using static GameClient.GameConfig;
using UnityEngine;
using UnityEngine.UI;
using Common.Debug;

namespace GameClient.UI.MainMenu.Views
{
    public sealed class VersionPanelView : MonoBehaviour, IReferencingObject
    {
        private Text versionText;
        private Image versionImage;
	    string path = "general/service_texts/version";
        string url;

        void Awake()
        {
            versionText = transform.FindChildComponent<Text>("VersionImg*/VersionText*");
            versionImage = transform.FindChildComponent<Image>("VersionImg*");
            url = ConfigStorage.resourceUrl + "general/service_texts/version.xml";

            TryShowVersion();
        }
		
		public void InitReferences()
        {
        }

        void TryShowVersion()
        {
            XmlDocument doc = new XmlDocument();

            // The flag asks the loader neither to save nor cache the file; the callback receives
            // the raw bytes.
            ResourceManager.LoadBytes(url,
                ResourceLoader.Flags.DontSaveAndDontCache,
				(string loadedUrl, byte[] array) =>
				{
                    var stringData = System.Text.Encoding.UTF8.GetString(array);
                    try
                    {
                        doc.LoadXml(stringData);
                    }
                    catch (Exception e)
                    {
                        ClientMonitor.logger.Log(LogTag.AssetsBundles, "version.xml saved with UTF-8 BOM, check it. " + e.Message);
                        return;
                    }
                    // Reads the text of the root element named version.
                    versionText.text = doc.SelectSingleNode("version").InnerText;
                    versionImage.gameObject.SetActive(true);
				});
        }

    }
}
