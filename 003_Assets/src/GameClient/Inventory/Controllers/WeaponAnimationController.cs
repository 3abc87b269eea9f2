using GameClient.Inventory.Loaders;


namespace GameClient.Inventory.Controllers


{
    /// <summary>
    /// Base class for weapon animation controllers.
    /// </summary>
    public abstract class WeaponAnimationController : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Stays null until SetWeaponLoader runs, so subclasses must not read it before activation.
        /// </summary>
        protected WeaponLoader weaponLoader;

        /// <summary>
        /// This method should be called immediately after weapon became activated.
        /// </summary>
        /// <param name="loader">Loader.</param>
        public virtual void SetWeaponLoader(WeaponLoader loader)
        {
            // A later call replaces the previous loader; overrides that skip the base call leave
            // this unset.
            weaponLoader = loader;
        }

        /// <summary>
        /// This method must be called when weapon shot is made.
        /// </summary>
        public virtual void PlayShotAnimation()
        {
        }
    }
}
