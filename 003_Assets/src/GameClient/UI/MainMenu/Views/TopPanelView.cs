/*
 * Top bar view: Awake finds the two bank buttons and makes them open the bank on the silver (soft)
 * or gold (hard) product category, and InitReferences stores the top panel controller from
 * MainMenuApplication.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using GameClient.UI.MainMenu.Controllers;

namespace GameClient.UI.MainMenu.Views
{
    public sealed class TopPanelView : UnityEngine.MonoBehaviour, IReferencingObject
    {
        private Button GetHardCurrencyButton;
        private Button GetSoftCurrencyButton;

        private TopPanelController controller;

        //--------------------------------------------------------------------//
        /// <summary>
        /// This method is called on the inception of this class.
        /// </summary>
        void Awake()
        {
            this.BindGameObjects();
            this.BindInteractiveComponents();
        }

        /// <summary>
        /// This method creates and adds event listeners to interactive components.
        /// </summary>
        void BindInteractiveComponents()
        {
            // BankView is looked up through MainMenuApplication at click time rather than cached,
            // so it only has to exist when a button is pressed.
            GetSoftCurrencyButton.onClick.AddListener(() => { MainMenuApplication.Instance.View.BankView.Open(BankView.ProductCategory.Silver); });
            GetHardCurrencyButton.onClick.AddListener(() => { MainMenuApplication.Instance.View.BankView.Open(BankView.ProductCategory.Gold); });
        }

        void BindGameObjects()
        {
            GetSoftCurrencyButton = this.transform.FindChildComponent<Button>("SoftPanel*/Image*/BankButton*");
            GetHardCurrencyButton = this.transform.FindChildComponent<Button>("HardPanel*/Image*/BankButton*");
        }

        public void InitReferences()
        {
            this.controller = MainMenuApplication.Instance.Controller.TopPanelController;
        }
    }
}
