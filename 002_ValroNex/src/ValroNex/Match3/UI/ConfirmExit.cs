/*
 * Exit-confirmation window that shows a dog greeting and the life cost of leaving. With finite
 * lives, the heart label reads "-1" and the standard description key is used. With infinite lives,
 * it shows the infinity sign and the _infinity key. Closing without a submit reports a cancel,
 * and Close deactivates the dog preview.
 */
using Discord;
using ValroNex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Match3.UI
{
    public class ConfirmExit : WindowBehaviour
    {
        [SerializeField]
        private GameObject retryObject;
        [SerializeField]
        private GameObject buttons;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "TextLife")]
        private Text heartsCount;
        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "Description")]
        private TextInitializer description;

        private const string infinitySymbol = "∞";
        private bool submitted;
        
        [Dependency]
        protected Reference<DogUIPreview> dogUIPreview;
        [Dependency]
        protected IMatch3Controller match3Controller;

        public ConfirmExit()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            BuildUp();
            onSubmit += () => submitted = true;
        }

        public override void Show()
        {
            base.Show();
            
            dogUIPreview.Value.ShowGreetingForcibly(DogUIPreview.GreetingAnimations.Random);

            // Default key, replaced below only when lives are infinite.
            string descriptionKey = "match3_comfirm_exit_window_description";
            if (!match3Controller.HasInfiniteLives)
            {
                heartsCount.text = "-1";
            }
            else
            {
                heartsCount.text = infinitySymbol;
                descriptionKey = "match3_comfirm_exit_window_description_infinity";
            }
            // The key must be set before Fill so the text is filled for the chosen variant.
            description.SetKey(descriptionKey);
            description.Fill();
        }

        protected override void DoClose()
        {
            base.DoClose();
            // Reported after the base close, so listeners see a dismissal without a submit as a cancel.
            if (!submitted)
                NotifyCancel();
        }

        public override void Close(System.Action onClose = null)
        {
            base.Close(onClose);
            dogUIPreview.Value.Deactivate();
        }
    }
}
