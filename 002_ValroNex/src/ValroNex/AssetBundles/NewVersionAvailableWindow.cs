using System;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.Common.Lorvoza;
using ValroNex.UI;

namespace ValroNex.Assets.Interface.Scripts.Windows
{
    /// <summary>
    /// Offers the store update when the server has a newer client; "later" closes it and the game goes on.
    /// </summary>
    public class NewVersionAvailableWindow : WindowBehaviour
    {
        public class Data
        {
            public Action OnClosed;
        }

        [Dependency]
        protected LorvozaGeneral lorvoza;

        [SerializeField]
        private Button updateButton;
        [SerializeField]
        private Button laterButton;

        private Data data;

        public override void Initialize(object content)
        {
            data = (Data)content;
            updateButton.onClick.AddListener(lorvoza.Update);
            laterButton.onClick.AddListener(() => Close());
        }

        protected override void DoClose()
        {
            base.DoClose();
            if (data.OnClosed != null)
            {
                data.OnClosed();
            }
        }
    }
}
