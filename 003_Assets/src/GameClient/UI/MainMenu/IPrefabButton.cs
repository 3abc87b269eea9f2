/*
 * Declares a button that exposes its Transform and a callback for when its prefab hides.
 */
using UnityEngine;

namespace GameClient.UI.MainMenu
{
    public interface IPrefabButton
    {
        Transform Transform { get; }

        void OnPrefabHide();
    }
}
