/*
 * Drives a character's third-person Animator from game-state data each frame. A static query
 * delegate, built once by Init from a QueryExecutor, looks up one avatar's CharacterState, Look,
 * BodyVelocity and KnifeState plus its QTE table membership, and packs them into a State snapshot.
 * Update fetches that snapshot for the id in AvatarDescription, and UpdateAnimator turns it into
 * jump, crouch, movement, aim, QTE and knife parameters. Movement is smoothed through a stored
 * speed, and the avatar's rotation turns toward its target. The previous snapshot is kept so the
 * knife sound fires only on the frame knife use begins, and Init must run before any instance
 * updates.
 */
using System;
using System.Linq;

using UnityEngine;

using ES;

using Common.Game;

using Common.Debug;

using GameClient.Inventory.Loaders;


using GameClient.Player;

using Common;


namespace GameClient.Inventory.Controllers
{
    /// <summary>
    /// Needs SkinAnimationLoader, HandsItemModelLoader and AvatarDescription on the same
    /// GameObject; Awake disables the component if any of them is missing.
    /// </summary>
    public class CharacterAnimationController : MonoBehaviour
    {

        #region Init

        // Query
        private static Func<UInt64, State> GetCharacterState;

        /// <summary>
        /// Degrees per second that the avatar's current rotation turns toward its target rotation;
        /// with delta time capped at one second, a single frame turns at most 240 degrees.
        /// </summary>
        private const float RotationSpeed = 240f;
        /// <summary>
        /// Units per second that each axis of the smoothed moveSpeed may change; at 60 frames per
        /// second that is about 0.12 per frame.
        /// </summary>
        private const float MoveSpeed = 7.3f;

        // Components
        private AvatarDescription avatarDescription;
        private SkinAnimationLoader skinAnimationLoader;
        private HandsItemModelLoader itemLoader;
        /// <summary>
        /// Smoothed blend values sent as Horizontal and Vertical; SetSpeed eases them toward the
        /// latest local movement direction instead of letting them jump.
        /// </summary>
        private Vector2 moveSpeed;

        /// <summary>
        /// This method constructs queries. 
        /// Must be called once before using animator.
        /// </summary>
        public static void Init(QueryExecutor queryExecutor)
        {
            // Create query
            GetCharacterState = MakeProcessorGetCharacterState(queryExecutor);
        }

        /// <summary>
        /// This method creates query for retrieving character's state.
        /// </summary>
        /// <param name="queryExecutor">Executor.</param>
        /// <returns>The query processor.</returns>
        private static Func<UInt64, State> MakeProcessorGetCharacterState(QueryExecutor queryExecutor)
        {
            // The query starts from an id list and joins it to the game-state tables, so one
            // execution reaches only the characters whose ids are placed in that list.
            var query = new Query()
                .Join<IdTables>().Components<EmptyIdComponent>(ts => ts.ids)
                .Join<GameStateTables>()
                .Components<CharacterState, Look, BodyVelocity, KnifeState>
                (ts => ts.characterState, ts => ts.look, ts => ts.bodyVelocity, ts => ts.knifeState)
                .Prepare(queryExecutor);

            // The returned delegate reuses the prepared query on every call, and it needs
            // GameMatch.instance and its game state to exist when it is called.
            return delegate (UInt64 avatarID)
            {
                var tables = GameMatch.instance.gamestate.tables;
                // helperIdList is shared on GameMatch, so it is cleared and refilled with just
                // this avatar before each run; the callback runs inside Exec, so the list only has
                // to hold for that one call.
                GameMatch.instance.helperIdList.ids.Clear();
                GameMatch.instance.helperIdList.ids.Add(avatarID, new EmptyIdComponent());
                // Stays null if the callback never runs for this id, which Update treats as no
                // data for this frame.
                State state = null;
                query.Exec(GameMatch.instance.helperIdList, tables,
                           delegate (UInt64 tmpId, ref EmptyIdComponent tmp,
                                     UInt64 characterId, ref CharacterState chs, ref Look look, ref BodyVelocity bodyVelocity, ref KnifeState knifeState)
                           {
                               state = new State
                               {
                                   body = chs.body,
                                   move = chs.move,
                                   ground = chs.ground,
                                   airReason = chs.whyInAir,
                                   lookDir = look.rotation.ToUnity(),
                                   velocity = bodyVelocity.linearVelocity.ToUnity(),
                                   isQte = tables.qteFight.Exists(characterId),
                                   isQteWin =tables.qteResult.Exists(characterId),
                                   isKnife = knifeState.state == KnifeState.State.Use
                               };
                           });
                return state;
            };
        }

        // Unity hook
        private void Awake()
        {
            skinAnimationLoader = GetComponent<SkinAnimationLoader>();
            // Each of the three lookups is checked separately, so every missing component is
            // logged before the component is disabled; a disabled MonoBehaviour gets no Update,
            // which keeps Update from reaching a null loader.
            if (skinAnimationLoader == null)
            {
                Debug.LogError("Could not find \"SkinLoader\"!");
                ClientMonitor.logger.Log(LogTag.CLIENT_ERROR, "Could not find \"SkinLoader\"!");
                enabled = false;
            }

            itemLoader = GetComponent<HandsItemModelLoader>();
            if (itemLoader == null)
            {
                Debug.LogError("Could not find \"ItemLoader\"!");
                ClientMonitor.logger.Log(LogTag.CLIENT_ERROR, "Could not find \"ItemLoader\"!");
                enabled = false;
            }

            avatarDescription = GetComponent<AvatarDescription>();
            if (avatarDescription == null)
            {
                Debug.LogError("Could not find \"AvatarDescription\"!");
                ClientMonitor.logger.Log(LogTag.CLIENT_ERROR, "Could not find \"AvatarDescription\"!");
                enabled = false;
            }

        }

        #endregion



        #region Controller


        /// <summary>
        /// Helper class. Store copy of character's board and body components.
        /// </summary>
        class State
        {
            public CharacterState.Body body;
            public CharacterState.Move move;
            public CharacterState.Ground ground;
            public CharacterState.AirReason airReason;
            public UnityEngine.Quaternion lookDir;
            public UnityEngine.Vector3 velocity;
            public bool isQte;
            public bool isQteWin;
            public bool isKnife;
            public bool isGrenade;
        }


        // Previous state
        private State prevState = new State();

         // Unity  update is called once per frame
        private void Update()
        {
            // Skips frames until the skin's Animator and its controller have been loaded.
            if (skinAnimationLoader.Animator == null || skinAnimationLoader.Animator.runtimeAnimatorController == null)
                return;

            // GetCharacterState is null until Init has run.
            var currentState = GetCharacterState(avatarDescription.id);
            if (currentState != null)
            {
                UpdateAnimator(currentState);
                // prevState is replaced only when a snapshot arrived, so the knife edge check
                // compares against the last frame that had data.
                prevState = currentState;
            }
        }

        /// <summary>
        /// This method updates all AnimatorParameters on animator of character.
        /// </summary>
        /// <param name="currentState">Character state.</param>
        private void UpdateAnimator(State currentState)
        {
            // Jump and Falling
            if (currentState.ground == CharacterState.Ground.Air)
            {
                // In the air, the reason the character left the ground decides which of the two
                // flags is set; on the ground both are cleared.
                skinAnimationLoader.Animator.SetBool("IsJump", currentState.airReason == CharacterState.AirReason.BecauseJumped);
                skinAnimationLoader.Animator.SetBool("IsFalling", currentState.airReason == CharacterState.AirReason.BecauseFell);
            }
            else
            {
                skinAnimationLoader.Animator.SetBool("IsJump", false);
                skinAnimationLoader.Animator.SetBool("IsFalling", false);
            }

            // Move
            currentState.velocity.y = 0;
            // Vertical velocity is dropped first so that jumping or falling does not register as
            // walking; a zero vector normalizes to zero, which leaves IsMoving false.
            var velocityDir = currentState.velocity.normalized;
     
            // Rotating by the inverse look rotation expresses the horizontal direction in the
            // character's own frame, where x is sideways and z is forward. Example: looking along
            // yaw 90 and moving along world +x gives local (0, 0, 1), which is straight ahead.
            var clampredDir = Quaternion.Inverse(currentState.lookDir) * velocityDir;
            Vector2 inputDir = new Vector2(clampredDir.x, clampredDir.z);

           // Scales the unit direction by speed relative to 6; moving at 3 units per second
           // straight ahead gives inputDir (0, 0.5).
           inputDir *= currentState.velocity.magnitude / 6.0f;

            SetSpeed(inputDir);

            //stance 
            skinAnimationLoader.Animator.SetBool("isCrouch", currentState.body == CharacterState.Body.Crouch);

            // Horizontal aim
            avatarDescription.currentRotation = Quaternion.RotateTowards(avatarDescription.currentRotation, avatarDescription.targetRotation, RotationSpeed * Math.Min(Time.deltaTime, 1f));
            // Signed yaw still left to turn, in degrees: a current yaw of 350 and a target of 10
            // give 20.
            var angleInput = Mathf.DeltaAngle(avatarDescription.currentRotation.eulerAngles.y, avatarDescription.targetRotation.eulerAngles.y);
            skinAnimationLoader.Animator.SetFloat("HorAimAngle", angleInput);
            skinAnimationLoader.Animator.SetFloat("Vertical", moveSpeed.y);
            skinAnimationLoader.Animator.SetFloat("Horizontal", moveSpeed.x);

            // Uses the unsmoothed input, so IsMoving switches off at once even while Horizontal
            // and Vertical are still easing down.
            skinAnimationLoader.Animator.SetBool("IsMoving", inputDir.sqrMagnitude != 0);

            skinAnimationLoader.Animator.SetBool("IsShoot", currentState.isKnife);

            // Vertical aim
            var lookDir = currentState.lookDir.eulerAngles;
            var verticalAngle = lookDir.x;
            // eulerAngles.x lies in [0, 360); values above 90 are shifted into the negative range
            // and the sign is then flipped, so a pitch of 330 becomes 30 and a pitch of 20 becomes
            // -20.
            if (verticalAngle > 90)
                verticalAngle -= 360;

            verticalAngle *= -1;
            // horizontal angle
            var inputAngle = Mathf.Asin(inputDir.x) * Mathf.Rad2Deg;
            // InputAngle is the arcsine of the sideways input in degrees; an inputDir.x of 0.5
            // gives 30.
            skinAnimationLoader.Animator.SetFloat("InputAngle", inputAngle);

            skinAnimationLoader.Animator.SetFloat("VerAimAngle", verticalAngle);

            skinAnimationLoader.Animator.SetBool("qte", currentState.isQte);
            skinAnimationLoader.Animator.SetBool("qte_win", currentState.isQteWin);

            // The held item model is shown while a QTE is won, while the knife is in use, or while
            // isGrenade is set, and hidden otherwise.
            if(itemLoader.ItemInstance != null)
                itemLoader.ItemInstance.SetActive(currentState.isQteWin || currentState.isKnife || currentState.isGrenade);

            // Plays the action sound only on the frame knife use starts; prevState begins with
            // every flag false, so knife use on the first frame with data also counts.
            if (currentState.isKnife && !prevState.isKnife)
                itemLoader.ActionAudioEvent.AudioHandle.Play();
        }

        void SetSpeed(Vector2 newSpeed)
        {
            // Each axis moves by at most Time.deltaTime * MoveSpeed per call; going from 0 toward
            // 0.83 at 60 frames per second takes about seven frames.
            moveSpeed.x = Mathf.MoveTowards(moveSpeed.x, newSpeed.x, Time.deltaTime * MoveSpeed);
            moveSpeed.y = Mathf.MoveTowards(moveSpeed.y, newSpeed.y, Time.deltaTime * MoveSpeed);
        }

        #endregion
    }
}
