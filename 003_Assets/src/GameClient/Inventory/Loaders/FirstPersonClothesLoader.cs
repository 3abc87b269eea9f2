/*
 * Subclass of ClothesLoader whose OnDestroy override only calls the base implementation.
 */
using UnityEngine;

using ES;

using Common.Game;

using GameClient.Player;


namespace GameClient.Inventory.Loaders
{
    public class FirstPersonClothesLoader : ClothesLoader
    {
      protected override void OnDestroy()
      {
              base.OnDestroy();
      }
    }
}
