/*
 * Dialog for renaming the player's farm. On Show it loads the stored name and strips a trailing
 * "'s Farm" for editing. Confirming saves the input with the suffix added back, then closes.
 * Submit is enabled only while the input is non-empty.
 */
using Discord;
using ValroNex.Farm;
using ValroNex.Triggers;
using ValroNex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    public class RenameFarmDialog : WindowBehaviour
    {
        #region Dependencies

        [Dependency("MyFarm")]
        protected FarmControllerNameHandler farmNameHandler;

        [Dependency]
        protected TriggerSystem triggerSystem;

        #endregion

        #region Serialization

        [SerializeField]
        private InputField inputField;
        [SerializeField]
        private Button SubmitButton;

        #endregion

        #region MonoBehaviour methods

        void Awake()
        {
            Core.BuildUp(this);
        }

        #endregion

        #region WindowBehaviour overrides

        public override void Show()
        {
            base.Show();
            string farmName = farmNameHandler.GetFarmName();
            const string suffix = "'s Farm";
            // "Oak's Farm" becomes "Oak"; a name without the suffix is shown unchanged, and null
            // passes straight to the field.
            if (farmName != null && farmName.EndsWith(suffix))
                farmName = farmName.Substring(0, farmName.Length - suffix.Length);
            this.inputField.text = farmName;
        }

        #endregion

        #region Events

        public void Update()
        {
            // Checked every frame, so the button follows each edit.
            SubmitButton.interactable = inputField.text.Length > 0;
        }

        public void OnConfirmClicked()
        {
            // Input "Oak" is saved as "Oak's Farm", so Show and this method round-trip the same
            // name.
            farmNameHandler.SetFarmName(string.Format("{0}'s Farm", inputField.text));

            Close();
        }

        #endregion
    }
}
