/*
 * Dialog offering to buy lives or ask friends. Awake fills both labels from localized strings.
 * ShowWindow stores the two actions, and each button handler runs its action and then closes the
 * dialog. ShowWindow must be called before either handler, or the null action throws before Close
 * is reached.
 */
using System;
using ValroNex.Extensions;
using ValroNex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.User.UI
{
    public class NoMoreLivesDialog : WindowBehaviour
    {
        [GetComponentInChildren(ChildName="BuyText")] 
        private Text buyText;

        [GetComponentInChildren(ChildName="AskText")]
        private Text askText;

        private Action buyLifes;
        private Action askFriends;

        protected override void Awake()
        {
            base.Awake();
            BuildUp();

            buyText.text = Strings.Get("nomore_lifes_dialog_buy");
            askText.text = Strings.Get("nomore_lifes_dialog_ask");
        }

        public void ShowWindow(Action buyLifes, Action askFriends)
        {
            this.buyLifes = buyLifes;
            this.askFriends = askFriends;
        }

        public void OnBuyLifes()
        {
            buyLifes();
            Close();
        }

        public void OnAskFriends()
        {
            askFriends();
            Close();
        }

        /// <summary>
        /// Copies the stored actions from the other object's NoMoreLivesDialog, so a dialog built
        /// from another keeps its callbacks.
        /// </summary>
        public override void BuildFrom(GameObject other)
        {
            base.BuildFrom(other);

            var dialog = other.GetComponent<NoMoreLivesDialog>();
            buyLifes = dialog.buyLifes;
            askFriends = dialog.askFriends;
        }
    }
}
