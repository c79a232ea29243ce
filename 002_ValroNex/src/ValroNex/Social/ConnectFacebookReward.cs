/*
 * Shows the diamonds granted as "+N" from the Data passed in as content; on submit it runs the
 * grant action first and then closes the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.UI;

namespace ValroNex.Social
{
    /// <summary>
    /// Tells the player the diamonds granted for connecting the social account.
    /// </summary>
    public class ConnectFacebookReward : WindowBehaviour
    {
        public class Data
        {
            public int diamondCount;
            public Action addDiamondAction;
        }

        [SerializeField]
        private Text diamondCountText;
        [SerializeField]
        private Button submitButton;

        public override void Initialize(object content)
        {
            // Content must be a Data instance, or this cast throws. Example: a diamondCount of 50
            // is shown as "+50".
            var data = (Data)content;
            diamondCountText.text = "+" + data.diamondCount;
            submitButton.onClick.AddListener(() =>
            {
                data.addDiamondAction();
                Close();
            });
        }
    }
}
