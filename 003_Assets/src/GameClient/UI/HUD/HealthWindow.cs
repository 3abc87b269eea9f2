/*
 * Shows the local player's health and armor as text and fill bars, reading them each frame from
 * the match's game state. The static Init must run once before any window updates: it prepares a
 * query and keeps a delegate, shared by every instance, that fills one window. Awake looks up the
 * four child widgets and starts the window hidden and unable to take input. Update hides the
 * window when the match is finished, in replay, or has no local avatar. Otherwise it runs the
 * shared delegate, which writes the values and makes the window visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ES;

namespace GameClient.UI.HUD {
    /// <summary>
    /// Health window
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public sealed class HealthWindow : MonoBehaviour {
        #region fields
        private Image healthImage;
        private Image armorImage;
        private Text healthLabel;
        private Text armorLabel;
        private CanvasGroup canvasGroup;
        private bool isVisible;

        /// <summary>
        /// Static, so every instance uses the same delegate, and it stays null until Init is
        /// called.
        /// </summary>
        private static Action<HealthWindow> fillHealthInfo;
        #endregion
        #region Properties
        public bool IsVisible {
            get { return isVisible; }
            set {
                isVisible = value;
                // Only alpha changes here; input stays disabled because Awake turns off
                // interactable and raycast blocking.
                canvasGroup.alpha = value ? 1F : 0F;
            }
        }
        #endregion

        /// <summary>
        /// Initialization component
        /// </summary>
        private void Awake() {
            if ((healthImage = transform.FindChild("HealthImage").GetComponent<Image>()) == null) {
                throw new NullReferenceException(string.Format("GameObject {0} can't find child object component Image at Health", name));
            }
            
            if ((armorImage = transform.FindChild("ArmorImage").GetComponent<Image>()) == null) {
                throw new NullReferenceException(string.Format("GameObject {0} can't find child object component Image at Armor", name));
            }

            if ((healthLabel = transform.FindChild("HealthText").GetComponent<Text>()) == null) {
                throw new NullReferenceException(string.Format("GameObject {0} can't find child object component Image at Armor", name));
            }

            if ((armorLabel = transform.FindChild("ArmorText").GetComponent<Text>()) == null) {
                throw new NullReferenceException(string.Format("GameObject {0} can't find child object component Image at Armor", name));
            }

            if ((canvasGroup = GetComponent<CanvasGroup>()) == null) {
                // The RequireComponent attribute normally adds the group already, so this covers
                // objects where it is missing.
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }

            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            // Sets alpha to zero through the property so the flag and the canvas stay in step.
            IsVisible = false;
        }

        /// <summary>
        /// Initialization with database
        /// </summary>
        public static void Init(QueryExecutor queryExecutor) {
            fillHealthInfo = MakeProcessorFillHealthInfo(queryExecutor);
        }

        private static Action<HealthWindow> MakeProcessorFillHealthInfo(QueryExecutor queryExecutor) {
            // Pairs ids from an id-only table with Health rows in the game state tables, so the
            // callback receives the health of each listed id.
            var query = new Query()

                .Join<IdTables>()
                .Components<EmptyIdComponent>(ts => ts.ids)
                .Join<Common.Game.GameStateTables>()
                .Components<Common.Game.Health>(ts => ts.health)

                .Prepare(queryExecutor);

            return delegate(HealthWindow self) {
                var tables = GameMatch.instance.gamestate.tables;

                // The helper list is shared state on GameMatch, so it is cleared and refilled with
                // only the local avatar before every run.
                GameMatch.instance.helperIdList.ids.Clear();
                GameMatch.instance.helperIdList.ids.Add(GameMatch.instance.localAvatarID);

                query.Exec(
                    GameMatch.instance.helperIdList,
                    tables,
                    delegate(ulong tmpId, ref EmptyIdComponent tmp, ulong avatarID, ref Common.Game.Health health) {
                        self.healthLabel.text = health.hp.ToString();
                        self.armorLabel.text = health.ap.ToString();
                        // Cast to float so the ratio is not truncated by integer division: hp 75
                        // with maxHp 100 gives a fill of 0.75.
                        self.healthImage.fillAmount = health.hp / (float)health.maxHp;
                        self.armorImage.fillAmount = health.ap / (float)health.maxAp;
                    });

                // Set after Exec, so the window becomes visible even when no Health row matched
                // the id.
                if (!self.isVisible) {
                    self.IsVisible = true;
                }
            };
        }

        /// <summary>
        /// Update component. Update info from database
        /// </summary>
        private void Update() {
            // A local avatar id of 0 is treated as having no avatar to show.
            if (GameMatch.instance.IsFinished() || GameMatch.instance.replayMode || GameMatch.instance.localAvatarID == 0) {
                if (isVisible) {
                    IsVisible = false;
                }
                return;
            }

            fillHealthInfo(this);
        }
    }
}
