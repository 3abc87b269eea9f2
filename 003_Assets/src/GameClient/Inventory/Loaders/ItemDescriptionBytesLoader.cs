/*
 * Base for item loaders that fetch an item's description bytes whenever the item name changes.
 * Subclasses supply the resource type and receive the bytes through DescriptionBytesLoaded.
 */
using GameClient.Resources;

namespace GameClient.Inventory.Loaders
{
    public abstract class ItemDescriptionBytesLoader : ItemLoader
    {
        protected Subscription subscription;

        protected abstract ResourceType GetResourceType();

        protected override void ItemNameChanged()
        {
            // Drops the request for the previous name first, so bytes for an outdated item name
            // are not delivered.
            if ( subscription != null )
                subscription.Unsubscribe();

            subscription = ResourceManager.LoadBytes(ResourceUtility.GetAbsolutePathForResource(GameConfig.ConfigStorage.resourceUrl, GetResourceName(), GetResourceType(), ResourceFormat.Description), ResourceLoader.Flags.DontDropOnSceneChange, (string url, byte[] array) => { DescriptionBytesLoaded(url, array); }, priority );
        }

        /// <summary>
        /// Empty by default. Subclasses override it to parse the bytes.
        /// </summary>
        protected virtual void DescriptionBytesLoaded( string url, byte[] bytes ) { }

        protected override void OnDestroy()
        {
            if ( subscription != null )
                subscription.Unsubscribe();
        }
    }
}
