/*
 * Variant that attaches clothes to this component's own transform instead of a Skin child.
 */
using GameClient.Inventory.Clothes;
using GameClient.Resources;
using UnityEngine;

namespace GameClient.Inventory.Loaders
{
    public class ThirdPersonClothesLoaderFree : ThirdPersonClothesLoader
    {
        protected override Transform GetRootTransform()
        {
            return transform;
        }
    }
}
