/*
 * Adds a TeamEffectCondition to every collider of each newly created skin instance and keeps all
 * of them set to the current AvatarDescription.
 */
namespace GameClient.Inventory.Loaders
{
    using System.Collections.Generic;
    using Player;
    using UnityEngine;

    public class AvatarSkinAnimationLoader : SkinAnimationLoader
    {
        AvatarDescription avatarDescription;
        List<TeamEffectCondition> teamEffectConditions = new List<TeamEffectCondition>();

        public void SetAvatar(AvatarDescription avatarDesc)
        {
            // Setting the same description again does nothing. A new one is pushed to every
            // condition already created, so skins loaded earlier follow the change.
            if (avatarDesc == avatarDescription) return;

            avatarDescription = avatarDesc;
            foreach (TeamEffectCondition teamEffectCondition in teamEffectConditions)
            {
                teamEffectCondition.avatarDescription = avatarDesc;
            }
        }

        protected override void SkinInstanceCreated()
        {
            var colliders = skinInstance.GetComponentsInChildren<Collider>();
            foreach (Collider col in colliders)
            {
                // Takes the description set at creation time, which stays null until SetAvatar has
                // been called.
                var teamEffectCondition = col.gameObject.AddComponent<TeamEffectCondition>();
                teamEffectCondition.avatarDescription = avatarDescription;
                teamEffectConditions.Add(teamEffectCondition);
            }
        }
    }
}
