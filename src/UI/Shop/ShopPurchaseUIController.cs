/*
 * Purchase status panel for the shop. Buy shows a connecting message and hands the product to
 * ShopController with ReciveHandler as its callback. The handler then swaps in a message for the
 * result and reveals the close button. Closing hides the panel, unless ShopController still awaits
 * a callback, in which case the connecting message comes back. Enabling the object runs the same
 * check.
 */
using Core;
using Core.Commands.Social.Playfab;
using Localization;
using TMPro;
using UnityEngine;

namespace UI.Shop
{
    public class ShopPurchaseUIController : MonoBehaviour
    {
        [SerializeField] private GameObject _view;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private GameObject _closeButton;

        private global::Shop.ShopController Controller
        {
            get
            {
                return global::Shop.ShopController.Instance;
            }
        }

        public void Buy(IProductModel model)
        {
            ClearDraw();
            DrawConnectingState();
            // ShopController calls ReciveHandler once the purchase resolves.
            Controller.Buy(model, ReciveHandler);
        }

        public void CloseButtonHandler()
        {
            ClearDraw();
            if (Controller.IsWaitCallback())
            {
                DrawConnectingState();
            }
        }

        private void OnEnable()
        {
            // Restores the connecting message if a purchase was left pending while the panel was
            // disabled.
            CloseButtonHandler();
        }

        void ReciveHandler(IPurchaseResult result)
        {
            ClearDraw();
            // Result values without a case here leave the panel hidden.
            switch (result.Result)
            {
                case ResultType.NotEnoughMoney: DrawNotEnoughMoney(result.model); break;
                case ResultType.NotEnoughRewardedVideo: DrawNotEnoughRewarderVideo(result.model); break;
                case ResultType.Error: DrawErrorState(result.model); break;
                case ResultType.Success:
                    {
                        DrawSuccessState(result.model);
                        // After a success, the player's inventory is fetched again.
                        CmdGetUserInventory.Get().Execute();
                    }
                    break;
            }
        }

        /// <summary>
        /// Every state change starts here, so the close button shows only in states that turn it
        /// back on.
        /// </summary>
        private void ClearDraw()
        {
            _view.SetActive(false);
            _closeButton.SetActive(false);
        }

        /// <summary>
        /// No close button is shown here, so the connecting state ends only when a result arrives.
        /// </summary>
        private void DrawConnectingState()
        {
            // view
            _view.SetActive(true);

            // text
            _text.text = "ui_connecting_message".Localize();
        }

        /// <summary>
        /// Each message is a localized template whose {0} receives the localized product name.
        /// </summary>
        private void DrawErrorState(IProductModel product)
        {
            // view
            _view.SetActive(true);
            _closeButton.SetActive(true);

            // text
            _text.text = string.Format("ui_shop_error".Localize(), product.NameKey.Localize());
        }

        private void DrawSuccessState(IProductModel product)
        {
            // view
            _view.SetActive(true);
            _closeButton.SetActive(true);

            // text
            _text.text = string.Format("ui_shop_success".Localize(), product.NameKey.Localize());
        }

        private void DrawNotEnoughMoney(IProductModel product)
        {
            // view
            _view.SetActive(true);
            _closeButton.SetActive(true);

            // text
            _text.text = string.Format("ui_shop_not_enough".Localize(), product.NameKey.Localize());
        }

        private void DrawNotEnoughRewarderVideo(IProductModel product)
        {
            // view
            _view.SetActive(true);
            _closeButton.SetActive(true);

            // text
            _text.text = string.Format("ui_shop_no_rewarded_video".Localize(), product.NameKey.Localize());
        }
    }
}
