/*
 * Shows the win or lose banner. Awake caches the images, label, handler and Animation. Show
 * enables the matching image, sets the result text and both team totals from the static model,
 * then plays the entry clip, and ShowInstantly jumps that clip to its end.
 */
using GameClient.UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;

namespace GameClient.UI.MatchResult
{
    public class WinLoseWindowView : MonoBehaviour
    {
        private Image winImg;
        private Image loseImg;
        private Text winLoseLabel;
        private Text totalScoreLabelTeam1;
        private Text totalScoreLabelTeam2;
        public SelectableItemHandler selectableItemHandler;

        Animation anim;

        public void InitReferences()
        {

        }

        public void Awake()
        {
            winImg = transform.FindChildComponent<Image>("Win*");
            loseImg = transform.FindChildComponent<Image>("Lose*");
            winLoseLabel = transform.FindChildComponent<Text>("Label*");
            totalScoreLabelTeam1 = transform.FindChildComponent<Text>("Team1Score*");
            totalScoreLabelTeam2 = transform.FindChildComponent<Text>("Team2Score*");
            selectableItemHandler = this.GetComponent<SelectableItemHandler>();
            anim = GetComponent<Animation>();
        }
        public void Show(bool isWin)
        {
            // Exactly one of the two images ends up enabled.
            winImg.enabled = isWin;
            loseImg.enabled = !isWin;
            winLoseLabel.text = isWin ? "ПОБЕДА" : "ПОРАЖЕНИЕ";
            totalScoreLabelTeam1.text = MatchResultModel.TotalScoreTeam1.ToString();
            totalScoreLabelTeam2.text = MatchResultModel.TotalScoreTeam2.ToString();
            anim.Play("WinLoseWindowShow");

        }

        public void ShowInstantly(bool isWin)
        {
            Show(isWin);
            // Setting the time to the clip length lands on the final frame, so the banner appears
            // with no transition.
            anim["WinLoseWindowShow"].time = anim["WinLoseWindowShow"].length;
        }

        public void Hide()
        {
            anim.Play("WinLoseWindowHide");
        }
    }
}
