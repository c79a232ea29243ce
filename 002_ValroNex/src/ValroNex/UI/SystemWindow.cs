using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    public class SystemWindow : WindowBehaviour
    {
        public class Data
        {
            public string type;
            public Action OnClose;
        }

        [SerializeField] private string type;
        [SerializeField] private Text title;
        [SerializeField] private Text description;
        [SerializeField] private Button submitButton;
        [SerializeField] private Button cancelButton;

        private Data data;

        public override void Initialize(object data)
        {
            this.data = data as Data ?? new Data { type = type };
            if (title != null)
                title.text = Strings.Get(this.data.type + "_title");
            if (description != null)
                description.text = Strings.Get(this.data.type + "_description");
            if (submitButton != null)
                submitButton.onClick.AddListener(() => { NotifySubmit(); Close(); });
            if (cancelButton != null)
                cancelButton.onClick.AddListener(() => { NotifyCancel(); Close(); });
        }

        protected override void DoClose()
        {
            base.DoClose();
            if (data != null && data.OnClose != null)
                data.OnClose();
        }
    }
}
