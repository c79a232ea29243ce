using UnityEngine;
using UnityEngine.UI;

namespace ValroNex
{
    public class TextInitializer : MonoBehaviour, StringsComponent
    {
        [SerializeField] private string key;

        private object[] parameters = new object[0];
        private Text text;

        public void SetKey(string key)
        {
            this.key = key;
        }

        public void SetParameters(params object[] parameters)
        {
            this.parameters = parameters ?? new object[0];
        }

        public void Fill()
        {
            if (text == null)
                text = GetComponent<Text>();
            if (text == null || string.IsNullOrEmpty(key))
                return;
            var value = Strings.Get(key);
            text.text = parameters.Length > 0 ? string.Format(value, parameters) : value;
        }

        private void Awake()
        {
            Strings.onLanguageChanged += Fill;
            Fill();
        }

        private void OnDestroy()
        {
            Strings.onLanguageChanged -= Fill;
        }
    }
}
