/*
 * Caches the result screen's child views and forwards setup and button wiring to them. Awake looks
 * the views up by name under this transform, so it must run before InitReferences or the Malevich
 * button methods, which use those fields.
 */
using GameClient.UI.MainMenu.Views;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MatchResult
{
    public class MatchResultView : MonoBehaviour
    {
        public Players3DView Players3dView;
        public WinLoseWindowView WinLoseWindowView;
        public TeamResultsWindowView TeamResultsWindowView;
        public MeritsWindowView MeritsWindowView;
        public TooltipsPanelView TooltipsPanelView;
        public AwardWindowView AwardWindowView;
        public ChestWindowView ChestWindowView;
        public InteractiveObjectsView InteractiveObjectsView;
        public LevelUpWindowView LevelUpWindowView;
        private Button malevich;

        private void Awake()
        {
            // Taken from this same GameObject, unlike the other views, which are found among
            // children.
            Players3dView = GetComponent<Players3DView>();
        	WinLoseWindowView = transform.FindChild("WinLoseWindow*").GetComponent<WinLoseWindowView>();
		    TeamResultsWindowView = transform.FindChild("TeamResultsWindow*").GetComponent<TeamResultsWindowView> ();
		    MeritsWindowView = transform.FindChild("MeritsWindow*").GetComponent<MeritsWindowView> ();
		    TooltipsPanelView = transform.FindChild("TooltipsPanel*").GetComponent<TooltipsPanelView>();
		    AwardWindowView = transform.FindChild("AwardWindow*").GetComponent<AwardWindowView>();
		    ChestWindowView = transform.FindChild("ChestWindow*").GetComponent<ChestWindowView>();
		    InteractiveObjectsView = transform.FindChild("InteractiveObjectsPanel*").GetComponent<InteractiveObjectsView>();
            LevelUpWindowView = transform.FindChild("LevelUpPanel*").GetComponent<LevelUpWindowView>();
            malevich = transform.FindChild("Malevich*").GetComponent<Button>();
        }

        /// <summary>
        /// LevelUpWindowView is looked up in Awake but not included in this forwarding.
        /// </summary>
        public void InitReferences()
        {
            Players3dView.InitReferences();
			WinLoseWindowView.InitReferences();
			TeamResultsWindowView.InitReferences ();
		    MeritsWindowView.InitReferences ();
		    TooltipsPanelView.InitReferences();
		    AwardWindowView.InitReferences();
		    ChestWindowView.InitReferences();
		    InteractiveObjectsView.InitReferences();
        }

        public void SetMalevichButtonCallback(System.Action callback)
        {
            // Clearing first means only the latest callback is attached; repeated calls do not
            // stack handlers.
            malevich.onClick.RemoveAllListeners();
            malevich.onClick.AddListener(() =>
            {
                callback();
            });
        }

        public void ClearMalevichButtonCallbacks()
        {
            malevich.onClick.RemoveAllListeners();
        }
    }
}
