/*
 * Unity button component that caches its equipped-marker image and name label from children in
 * Awake; the possession it shows is assigned from outside.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MainMenu
{
    public class EquipItemPossessionButton : MonoBehaviour
    {
        [HideInInspector]
        public EquipItemPossession ItemPossession;
        [HideInInspector]
        public Text ItemAliasLabel;
        public Image EquippedImg;

        void Awake()
        {
            EquippedImg = transform.FindChildComponent<Image>("equippedImg*");
            ItemAliasLabel = transform.FindChildComponent<Text>("name*");
        }
    }
}
