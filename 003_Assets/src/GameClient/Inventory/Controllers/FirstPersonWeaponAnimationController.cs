/*
 * Drives the first-person weapon model's Animator and pose for the local avatar. A static query
 * built by Init reads the local avatar's move, aim and ground state plus the current weapon's
 * ChangingWeapon and Reloading components, and forces a hide-and-load state during QTEs. Each
 * Update picks either the show/hide animation or the move and reload animations. It then rescales
 * the SpeedMultiplier parameter so clips end when the game-state timer does, fades the reload and
 * shot layer weights, and places the weapon between its default and aim poses. The last snapshot
 * is kept for PlayShotAnimation, and SetWeaponLoader clears it when the weapon changes.
 */
using System;
using System.Linq;

using UnityEngine;

using ES;

using Common;
using Common.Game;

using GameClient.Inventory.Loaders;
using GameClient.Player;


namespace GameClient.Inventory.Controllers
{
    /// <summary>
    /// This class controls animations for first-person weapon.
    /// </summary>
    public class FirstPersonWeaponAnimationController : WeaponAnimationController
    {
        // State of character's board
        private class State
        {
            public CharacterState.Move move;
            public CharacterState.Aim aim;
            public CharacterState.Ground ground;
            public Reloading reloading;
            public ChangingWeapon changingWeapon;
        }

        #region Queries

        /// <summary>
        /// Null until Init runs; Update calls it without a check.
        /// </summary>
        private static Func<State> getCharacterState;

        /// <summary>
        /// This method initializes queries and should be called
        /// once before using this class.
        /// </summary>
        public static void Init(QueryExecutor queryExecutor)
        {
            getCharacterState =
                MakeProcessorGetCharacterState(queryExecutor);
        }

        public override void SetWeaponLoader(WeaponLoader loader)
        {
            // Reassigning the same loader keeps the stored snapshot. A new loader drops it, so
            // PlayShotAnimation does nothing until Update has read state with the new weapon.
            if (weaponLoader == loader)
                return;

            base.SetWeaponLoader(loader);
            oldState = null;
        }

        /// <summary>
        /// This method creates query for retrieving character's state.
        /// </summary>
        /// <param name="queryExecutor">Executor.</param>
        /// <returns>The query processor.</returns>
        private static Func<State> MakeProcessorGetCharacterState(
            QueryExecutor queryExecutor)
        {
            // The second join follows CurrentWeapon.weapon to the weapon's own row, so
            // ChangingWeapon and Reloading describe the weapon the character is holding; Exec is
            // given the tables once for each game-state join.
            var query = new Query()
                .Join<IdTables>()
                .Components<EmptyIdComponent>(ts => ts.ids)
                .Join<GameStateTables>().Components<CharacterState, Hands, CurrentWeapon>(ts => ts.characterState, ts => ts.hands, ts => ts.currentWeapon)
                .Join<GameStateTables>(ts => ts.currentWeapon, c => c.weapon).Components<ChangingWeapon, Reloading>(ts => ts.changingWeapon, ts => ts.reloading)
                .Prepare(queryExecutor);

            return delegate ()
            {
                var avatarID = GameMatch.instance.localAvatarID;
                // An id of 0 means there is no local avatar, so there is nothing to query.
                if (avatarID == 0)
                    return null;

                var tables = GameMatch.instance.gamestate.tables;
                State state = null;
                // The helper id list on GameMatch is shared with other queries, so it is cleared
                // and loaded with just the local avatar before each run.
                GameMatch.instance.helperIdList.ids.Clear();
                GameMatch.instance.helperIdList.ids.Add(avatarID);

                query.Exec(GameMatch.instance.helperIdList, tables, tables,
                        delegate (UInt64 tmpId, ref EmptyIdComponent tmp,
                                  UInt64 characterId, ref CharacterState chs,
                                  ref Hands hands, ref CurrentWeapon currentWeapon,
                                  UInt64 weaponId, ref ChangingWeapon changingWeapon,
                                  ref Reloading reloading)
                        {
                            var inQte = tables.qteFight.Exists(avatarID) || tables.qteResult.Exists(avatarID);
                            state = new State
                            {
                                move = chs.move,
                                aim = chs.aim,
                                ground = chs.ground,
                                reloading = reloading,
                                changingWeapon = changingWeapon
                            };
                            // During a QTE, reloading is forced to Load and the weapon change to
                            // Hide, so UpdateAnimator takes the show/hide branch and cross-fades
                            // to Hide.
                            if (inQte)
                            {
                                state.reloading.state = Reloading.State.Load;
                                state.changingWeapon.state = ChangingWeapon.State.Hide;
                            }
                        });

                return state;
            };
        }

        #endregion


        const float TransitionDuration = .25f;
        const float FastTransitionDuration = .05f;
        
        // State of character's board
        private State oldState;
        private void Update()
        {
            // Skips the frame unless the weapon exists and is active, and its Animator is
            // initialized with a controller.
            if (weaponLoader.Weapon == null || weaponLoader.Animator == null || weaponLoader.Animator.runtimeAnimatorController == null || !weaponLoader.Animator.isInitialized || !weaponLoader.Weapon.activeSelf)
                return;

            var currentState = getCharacterState();
            if (currentState != null)
            {
                UpdateAnimator(currentState);
                oldState = currentState;
            }
            // Runs even when no snapshot was read, so the weapon pose still follows the aiming
            // table.
            UpdateWeaponPosition();
        }

        /// <summary>
        /// This method updates all parameters on animator of weapon.
        /// </summary>
        /// <param name="currentState">Current state.</param>
        private void UpdateAnimator(State currentState)
        {
            // The Animator's global speed is held at 1; timing is adjusted only through the
            // SpeedMultiplier parameter.
            weaponLoader.Animator.speed = 1.0f;

            // While a weapon change is in progress, only the show/hide animation is driven and the
            // move and reload animations are left alone; the layer weights are updated in both
            // cases.
            if(currentState.changingWeapon.state != ChangingWeapon.State.None)
                PlayShowAndHideAnimation(currentState);
            else
            {
                PlayMoveAnimation(currentState);
                PlayReloadingAnimation(currentState);
            }
            UpdateReloadLayerWeightAndSound(currentState);
            UpdateShotLayerWeight();
            
        }


        /// <summary>
        /// This method calculates and sets speed of current animation.
        /// </summary>
        /// <param name="stateInfo">State info.</param>
        /// <param name="timeLeft">Time left.</param>
        private void CalculateAndSetAnimationSpeed(AnimatorStateInfo stateInfo, float timeLeft)
        {
            var normalizedTime = stateInfo.normalizedTime;
            var length = stateInfo.length;
            // Seconds left in the current clip at its present speed, clamped to zero once the clip
            // is past its end.
            var timeRemainig = length * (1.0f - normalizedTime);
            if (timeRemainig < 0)
                timeRemainig = 0.0f;
            // Rescales the multiplier so the clip finishes when the game-state timer does.
            // Example: a length of 0.8 at normalized time 0.5 leaves 0.4; with 0.2 seconds left
            // and a multiplier of 1, the new multiplier is 2. With no time left, or with 0.05
            // seconds or less of clip remaining, it resets to 1.
            if (timeLeft > 0 && timeRemainig > FastTransitionDuration)
            {
                var speedMultiplier = weaponLoader.Animator.GetFloat("SpeedMultiplier");
                weaponLoader.Animator.SetFloat("SpeedMultiplier", (timeRemainig * speedMultiplier) / timeLeft);
            }
            else weaponLoader.Animator.SetFloat("SpeedMultiplier", 1);
        }

        /// <summary>
        /// This method play show and hide animation of current weapon.
        /// </summary>
        /// <param name="currentState">Current state.</param>
        private void PlayShowAndHideAnimation(State currentState)
        {
            // Any changing state other than Show cross-fades to Hide.
            var hash = currentState.changingWeapon.state == ChangingWeapon.State.Show ? AnimatorHashes.Show : AnimatorHashes.Hide;
            Utility.CrossFadeAnimationOnce(weaponLoader.Animator, hash, FastTransitionDuration, weaponLoader.BaseLayerIndex);
            var stateInfo = weaponLoader.Animator.GetCurrentAnimatorStateInfo(weaponLoader.BaseLayerIndex);
            
            //if an animation is already playing, continue it
            if (stateInfo.shortNameHash != AnimatorHashes.Show && currentState.changingWeapon.state != ChangingWeapon.State.Show
            && stateInfo.shortNameHash != AnimatorHashes.Hide && currentState.changingWeapon.state != ChangingWeapon.State.Hide)
            {
                weaponLoader.Animator.SetFloat("SpeedMultiplier", 1);
                return;
            }
            // Converts the remaining game-state ticks to seconds; a value at or below zero makes
            // CalculateAndSetAnimationSpeed reset the multiplier to 1.
            var timeLeft = (currentState.changingWeapon.endTime - GameMatch.instance.gamestate.Time) * (1f / Ticks.PerSecond);
            CalculateAndSetAnimationSpeed(stateInfo, timeLeft);
        }

        /// <summary>
        /// This method updates move animation and speed multiplier.
        /// </summary>
        /// <param name="currentState">Current state.</param>
        private void PlayMoveAnimation(State currentState)
        {
            var animator = weaponLoader.Animator;
            var aiming = currentState.aim == CharacterState.Aim.Aim;
            // Aiming swaps walk and idle for their aim variants; Run has no aim variant.
            var walk = aiming ? AnimatorHashes.WalkInAim : AnimatorHashes.Walk;
            var idle = aiming ? AnimatorHashes.IdleInAim : AnimatorHashes.Idle;
            switch (currentState.move)
            {
                case CharacterState.Move.Walk:
                    // Walking while in the air shows idle; move values other than Walk, Run and
                    // Stop leave the base layer as it is.
                    Utility.CrossFadeAnimationOnce(animator, currentState.ground == CharacterState.Ground.Air ? idle : walk, TransitionDuration, weaponLoader.BaseLayerIndex);
                    break;
                case CharacterState.Move.Run:
                    Utility.CrossFadeAnimationOnce(animator, AnimatorHashes.Run, TransitionDuration, weaponLoader.BaseLayerIndex);
                    break;
                case CharacterState.Move.Stop:
                    Utility.CrossFadeAnimationOnce(animator, idle, TransitionDuration, weaponLoader.BaseLayerIndex);
                    break;
            }
        }

        /// <summary>
        /// This method updates animation from weapon layer.
        /// </summary>
        /// <param name="targetState">Target animator state.</param>
        /// <param name="timeLeft">Time left.</param>
        /// <param name="cycle">Cycle time.</param>
        private void UpdateAnimation(string targetState, float timeLeft, float cycle = 1.0f)
        {
            // During a transition, the state being moved into is measured, so the timing refers to
            // where the layer is heading.
            var stateInfo = weaponLoader.Animator.IsInTransition(weaponLoader.ReloadLayerIndex) ? weaponLoader.Animator.GetNextAnimatorStateInfo(weaponLoader.ReloadLayerIndex) : weaponLoader.Animator.GetCurrentAnimatorStateInfo(weaponLoader.ReloadLayerIndex);
            var normalizedTime = stateInfo.normalizedTime;
            var length = stateInfo.length;
            float remaining;
            if (!stateInfo.IsName(targetState))
            {
                //rounding the time to the nearest number that is target_cycle.01
                var timeToNearestFulLCycle = Mathf.Floor(normalizedTime + .9f) - normalizedTime - .01f;
                // Until this value reaches zero the layer keeps playing its current state, and the
                // cross-fade happens on a later frame near the loop boundary.
                if (timeToNearestFulLCycle <= 0.0f)
                {
                    weaponLoader.Animator.CrossFade(targetState, .01f, weaponLoader.ReloadLayerIndex);
                    timeToNearestFulLCycle = 0;
                }
                var overrideController = weaponLoader.Animator.runtimeAnimatorController as AnimatorOverrideController;
                // Reads the target clip's length through the AnimatorOverrideController indexer by
                // state name, so the runtime controller needs to be an override controller.
                var eject = overrideController[targetState].length;
                // The time to finish is the rest of the current loop plus cycle lengths of the
                // target clip. Example: a length of 1, 0.69 cycles left, a 2-second target clip
                // and a cycle of 1 give 2.69 seconds.
                remaining = length * timeToNearestFulLCycle + eject * cycle;
            }
            else
            {
                // Already in the target state: the time left up to the given cycle count. A length
                // of 2 at normalized time 0.25 leaves 1.5 seconds.
                remaining = length * (cycle - normalizedTime);
            }
            // Same rescaling rule as CalculateAndSetAnimationSpeed but with a 0.01 threshold: 2.69
            // seconds of animation with 1.345 seconds left doubles the current multiplier.
            if (timeLeft > 0 && remaining > .01f)
            {
                var speedMultiplier = weaponLoader.Animator.GetFloat("SpeedMultiplier");
                weaponLoader.Animator.SetFloat("SpeedMultiplier", (remaining * speedMultiplier) / timeLeft);
            }
            else weaponLoader.Animator.SetFloat("SpeedMultiplier", 1);
        }

        /// <summary>
        /// This method plays animation about reload.
        /// </summary>
        /// <param name="currentState">Current state.</param>
        private void PlayReloadingAnimation(State currentState)
        {
            // Seconds until the reload ends, converted from game-state ticks.
            var timeLeft = (currentState.reloading.endTime - GameMatch.instance.gamestate.Time) * (1f / Ticks.PerSecond);
            // Each reload phase drives the reload layer toward its named state and calls Play on
            // its sound handle on every frame the phase lasts.
            switch (currentState.reloading.state)
            {
                case Reloading.State.PartialReload:
                    UpdateAnimation("Reload", timeLeft);
                    if (weaponLoader.partialReloadingEvent != null)
                        weaponLoader.partialReloadingEvent.AudioHandle.Play();
                    // ReloadOneByOne is set false for a partial reload and true during a Reload
                    // cycle; the other phases leave it unchanged.
                    weaponLoader.Animator.SetBool("ReloadOneByOne", false);
                    break;
                case Reloading.State.FullReload:
                    UpdateAnimation("ReloadFull", timeLeft);
                    if (weaponLoader.fullReloadingEvent != null)
                        weaponLoader.fullReloadingEvent.AudioHandle.Play();
                    break;
                case Reloading.State.StartPartialReload:
                    UpdateAnimation("ReloadBegin", timeLeft);
                    if (weaponLoader.oneByOneStartReloadEvent != null)
                        weaponLoader.oneByOneStartReloadEvent.AudioHandle.Play();
                    break;
                case Reloading.State.Reload:
                    UpdateAnimation("Reload", timeLeft);
                    if (weaponLoader.oneByOneCycleHandle != null)
                        weaponLoader.oneByOneCycleHandle.Play();
                    weaponLoader.Animator.SetBool("ReloadOneByOne", true);
                    break;
                case Reloading.State.EndPartialReload:
                    UpdateAnimation("ReloadEnd", timeLeft);
                    if (weaponLoader.oneByOneEndReloadEvent != null)
                        weaponLoader.oneByOneEndReloadEvent.AudioHandle.Play();
                    break;
                // Any state not listed resets each reload sound handle that exists.
                default:
                    if (weaponLoader.fullReloadingEvent != null)
                        weaponLoader.fullReloadingEvent.AudioHandle.Reset();
                    if (weaponLoader.partialReloadingEvent != null)
                        weaponLoader.partialReloadingEvent.AudioHandle.Reset();
                    if (weaponLoader.oneByOneStartReloadEvent != null)
                        weaponLoader.oneByOneStartReloadEvent.AudioHandle.Reset();
                    if (weaponLoader.oneByOneCycleReloadEvent != null)
                        weaponLoader.oneByOneCycleReloadEvent.AudioHandle.Reset();
                    if (weaponLoader.oneByOneEndReloadEvent != null)
                        weaponLoader.oneByOneEndReloadEvent.AudioHandle.Reset();
                    break;

            }
        }

        /// <summary>
        /// This method update weight of reload layer and plays sound about reloading.
        /// </summary>
        /// <param name="currentState">Current state.</param>
        private void UpdateReloadLayerWeightAndSound(State currentState)
        {
            var animator = weaponLoader.Animator;
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(weaponLoader.ReloadLayerIndex);
            
            var amonut = animator.GetLayerWeight(weaponLoader.ReloadLayerIndex);
            // Relies on enum order: any Reloading state whose value is at or below Empty counts as
            // no reload in progress.
            var alreadyReload = currentState.reloading.state <= Reloading.State.Empty;
            if (stateInfo.shortNameHash == AnimatorHashes.EmptyReload || alreadyReload)
            {
                //if reload done quick, hide items faster
                var multiplier = alreadyReload ? 4.0f : 1.0f;
                // The layer fades out at 1 per second while it sits in EmptyReload, or at 4 per
                // second once reloading has ended; from full weight that takes one second or 0.25
                // seconds.
                amonut = Mathf.Max(amonut - Time.deltaTime * multiplier, 0.0f);
                // Once the layer is fully faded after a reload, it is sent back to EmptyReload at
                // time 0, so the next reload starts from that state.
                if (alreadyReload && amonut.Equals(0.0f))
                    animator.Play(AnimatorHashes.EmptyReload, weaponLoader.ReloadLayerIndex, 0.0f);
            }
            else
            {
                // Fades the layer in at 4 per second, reaching full weight in 0.25 seconds.
                amonut = Mathf.Min(amonut + Time.deltaTime * 4.0f, 1.0f);
            }
            animator.SetLayerWeight(weaponLoader.ReloadLayerIndex, amonut);
        }

        /// <summary>
        /// This method updates weight of shot layer or plays shot animation if needed.
        /// </summary>
        private void UpdateShotLayerWeight()
        {
            var animator = weaponLoader.Animator;
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(weaponLoader.ShotLayerIndex);
            var amonut = animator.GetLayerWeight(weaponLoader.ShotLayerIndex);
            // The shot layer fades out once its clip is past its end or it sits in EmptyShot, and
            // fades in otherwise; at 20 per second a full fade takes 0.05 seconds.
            if (stateInfo.normalizedTime >= 1.0f || stateInfo.shortNameHash == AnimatorHashes.EmptyShot)
            {
                amonut = Mathf.Max(amonut - Time.deltaTime * 20.0f, 0.0f);
            }
            else
            {
                amonut = Mathf.Min(amonut + Time.deltaTime * 20.0f, 1.0f);
            }
            animator.SetLayerWeight(weaponLoader.ShotLayerIndex, amonut);
        }

        /// <summary>
        /// Plays the shot animation either ADS or not.
        /// </summary>
        public override void PlayShotAnimation()
        {
            // Needs a snapshot from an earlier Update to know whether the character is aiming;
            // before that, or without an Animator and controller, no shot is played.
            if (oldState == null || weaponLoader.Animator == null || weaponLoader.Animator.runtimeAnimatorController == null)
                return;

            //crossfading between shot animation could lag on heavy load. we don't need it
            weaponLoader.Animator.CrossFade(oldState.aim == CharacterState.Aim.Aim ? AnimatorHashes.ShotInAim : AnimatorHashes.Shot, 0.0f, weaponLoader.ShotLayerIndex, 0.0f);
        }

        /// <summary>
        /// This method updates position of weapon.
        /// </summary>
        private void UpdateWeaponPosition()
        {
            var weaponTransform = weaponLoader.Weapon.transform;
            // Scale is reapplied every frame, before any of the early returns.
            weaponTransform.localScale = weaponLoader.Description.scale;
            var tables = GameMatch.instance.gamestate.tables;
            var avatarID = GameMatch.instance.localAvatarID;
            // Without an aiming row, the weapon snaps to its default pose.
            if (!tables.aiming.Exists(avatarID))
            {
                weaponTransform.localPosition = weaponLoader.Description.firstPersonDefaultPos;
                weaponTransform.localRotation = weaponLoader.Description.firstPersonDefaultRot;
                return;
            }
            var rate = tables.aiming.GetCopy(avatarID);
            // Eases the aim blend with a quarter sine: normalizedTime 0.5 gives about 0.71 and 1
            // gives 1, so the weapon moves quickly at first and then settles into the aim pose.
            float value = Mathf.Sin(Mathf.PI/2 * rate.normalizedTime);

            // Picks the WeaponDescription on this GameObject that belongs to the current loader;
            // if none matches, the position and rotation are left as they were.
            var weaponDescription = GetComponents<Player.WeaponDescription>().FirstOrDefault(w => w.weaponLoader == weaponLoader);
            if (weaponDescription == null)
                return;

            // A mod whose camera point is loaded and applied takes over the aim pose; otherwise
            // the weapon description's own aim position and rotation are used.
            var modAim = weaponDescription.weaponModLoaders != null ? weaponDescription.weaponModLoaders.FirstOrDefault(w => w.CameraPointLoaded && w.Applied) : null;
            if (modAim == null)
            {
                weaponTransform.localPosition = Vector3.Lerp(weaponLoader.Description.firstPersonDefaultPos, weaponLoader.Description.firstPersonAimPos, value);
                weaponTransform.localRotation = Quaternion.Lerp(weaponLoader.Description.firstPersonDefaultRot, weaponLoader.Description.firstPersonAimRot, value);
                return;
            }
            // The cast requires the loader to be a FirstPersonWeaponLoader, which computes the
            // mod-based aim pose before that pose is read.
            var fpsWeaponLoader = (FirstPersonWeaponLoader)weaponLoader;
            fpsWeaponLoader.CalculateModAimPosition(modAim);
            weaponTransform.localRotation = Quaternion.Lerp(weaponLoader.Description.firstPersonDefaultRot, fpsWeaponLoader.ModAimRotation, value);
            weaponTransform.localPosition = Vector3.Lerp(weaponLoader.Description.firstPersonDefaultPos, fpsWeaponLoader.ModAimPosition, value);
        }

    }
}
