/*
 * On Start, sets the sibling Text component to the localized value for key.
 */
using UnityEngine;
using Text = UnityEngine.UI.Text;

public class LocalizedText : MonoBehaviour
{
    public string key;

    private void Start()
    {
        var text = GetComponent<Text>();
        text.text = LocalizationManager.instance.GetLocalizedValue(key);
    }
}
