/*
 * Plays the first-person knife and grenade hand animations and their sounds from the local
 * avatar's game state. Init prepares a state query that every instance shares. SetSkeletonLoader
 * must run before the first Update, because Update reads the loader and the remembered state
 * without null checks. Each frame, Update compares the current knife and grenade states with the
 * last ones seen. It starts a clip only when a state leaves Ready, and it hides the item root once
 * both states are back at Ready.
 */
using System;
using UnityEngine;
using GameClient.Inventory.Loaders;
using Common.Game;
using Common;
using GameClient.Managers.Game;
using GameClient.Managers;
using GameClient.Inventory.Items;

namespace GameClient.Inventory.Controllers
{

    public class FirstPersonHandsItemAnimationController : MonoBehaviour
    {

        private HandsItemSkeletonLoader skeletonLoader;

        private bool isItemRootActive = false;

        private class State
        {
            public KnifeState knifeState;

            public GrenadeState grenadeState;
        }

        /// <summary>
        /// Knife and grenade states from the last frame that returned a state. Update compares
        /// against them, so a Ready-to-Attack change fires the clip and sound once, not on every
        /// frame the attack lasts.
        /// </summary>
        private State oldState;

        /// <summary>
        /// Shared by all instances and set only by Init. Update calls it without a check, so Init
        /// has to run before any Update.
        /// </summary>
        private static Func<State> getCharacterState;

        public static void Init(ES.QueryExecutor queryExecutor)
        {
            getCharacterState = MakeProcessorGetCharacterState(queryExecutor);
        }

        public void SetSkeletonLoader( HandsItemSkeletonLoader loader )
        {
            // Setting the same loader again keeps the remembered state. A new loader resets both
            // items to Ready, so an attack already under way at that moment still counts as a
            // fresh transition on the next Update.
            if ( skeletonLoader == loader ) return;

            skeletonLoader = loader;

            oldState = new State
            {
                knifeState = new KnifeState
                {
                    hitTime = 0,
                    state = KnifeState.State.Ready
                },
                grenadeState = new GrenadeState
                {
                    countDownTime = 0,
                    state = GrenadeState.State.Ready
                }
            };
        }
	
        /// <summary>
        /// Prepares the query once and returns a closure that runs it on each call. The closure
        /// returns null when there is no local avatar (id 0) or when no row matches. Otherwise it
        /// returns a new State built from the last matched row's knife and grenade components.
        /// </summary>
        static Func<State> MakeProcessorGetCharacterState(ES.QueryExecutor queryExecutor)
        {
            var query =
                new ES.Query().Join<ES.IdTables>().Components<ES.EmptyIdComponent>(ts => ts.ids)
                    .Join<GameStateTables>().Components<KnifeState, GrenadeState>(ts => ts.knifeState, ts => ts.grenadeState).Prepare(queryExecutor);
            return () =>
            {
                var localAvatarId = GameMatch.instance.localAvatarID;
                if (localAvatarId == 0uL) return null;
                var tables = GameMatch.instance.gamestate.tables;
                State state = null;
                // The query is restricted to the ids in GameMatch's shared helper list, so the
                // list is cleared and refilled with only the local avatar id before every run.
                GameMatch.instance.helperIdList.ids.Clear();
                GameMatch.instance.helperIdList.ids.Add(localAvatarId);
                query.Exec(GameMatch.instance.helperIdList, tables, (ulong tmpId, ref ES.EmptyIdComponent tmp, ulong characterId, ref KnifeState knifeState, ref GrenadeState grenadeState) =>
                {
                    state = new State
                    {
                        knifeState = knifeState,
                        grenadeState = grenadeState
                    };
                });
                return state;
            };
        }

        // Update is called once per frame
        void Update()
        {

            // Does nothing until the loader has an item root and its animations, so no clip is
            // requested from a half-loaded skeleton.
            if (skeletonLoader.ItemRoot == null || skeletonLoader.AnimationsLoaded == false) return;

            var state = getCharacterState();

            if (state != null)
            {

                // Example: the old state is Ready and the new state is Attack, so the knife clip
                // and sound start. On the next frame both are Attack, so this branch is skipped.
                if (state.knifeState.state == KnifeState.State.Attack
                    && oldState.knifeState.state == KnifeState.State.Ready)
                {
                    skeletonLoader.SetAnimationClip(ItemAnimationClipType.Knife);
                    skeletonLoader.GetHandsItemModelLoader(ItemAnimationClipType.Knife).ActionAudioEvent.AudioHandle.Play();
                    if (!skeletonLoader.ItemRoot.activeInHierarchy)
                        skeletonLoader.ItemRoot.SetActive(true);
                }

                if (state.grenadeState.state == GrenadeState.State.PinPulled
                    && oldState.grenadeState.state == GrenadeState.State.Ready)
                {
                    skeletonLoader.SetAnimationClip(ItemAnimationClipType.Grenade);
                    skeletonLoader.GetHandsItemModelLoader(ItemAnimationClipType.Grenade).ActionAudioEvent.AudioHandle.Play();
                    if (!skeletonLoader.ItemRoot.activeInHierarchy)
                        skeletonLoader.ItemRoot.SetActive(true);
                }

                // Once both items are back at Ready, the root is hidden. The activeInHierarchy
                // check avoids calling SetActive on every idle frame.
                if (state.grenadeState.state == GrenadeState.State.Ready && state.knifeState.state == KnifeState.State.Ready && skeletonLoader.ItemRoot.activeInHierarchy)
                {
                    skeletonLoader.ItemRoot.SetActive(false);
                }

                // Only updated when a state was read, so a frame with no local avatar keeps the
                // previous comparison base.
                oldState = state;
            }

        }

    }

}
