/*
 * Shows a list of ResourceItem values in a ListView. Awake resolves dependencies and registers
 * SetListElement as the fill action, and SetValues hands the list over as plain objects. The
 * ListView then calls SetListElement for each entry to write its count text and set its icon
 * sprite.
 */
using ValroNex.Farm.Barn;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine.UI;
using UnityEngine;
using UIManager = ValroNex.UI.UiManager;

namespace ValroNex.Farm.UI.Barn
{ 
    class ResourceTab : BaseMonoBehaviour
    {
        [SerializeField]
        protected ListView listView;
        [Dependency]
        protected ResourceIcons resourceIcons;

        public void Awake()
        {
            BuildUp();
            // BuildUp runs before the fill action is registered, so the resourceIcons dependency
            // is filled in before any element is drawn.
            listView.SetFillAction(SetListElement);
        }

        protected virtual void SetListElement(object value, ListElement view)
        {
            ResourceItem item = value as ResourceItem;
            view.GetElement<Text>("count").text = item.Count.ToString();
            view.GetElement<Image>("image").sprite = resourceIcons.GetSprite(item.Resource);
            view.GetElement<Image>("image").gameObject.SetActive(true);
        }

        public void SetValues(List<ResourceItem> resources)
        {
            listView.SetValues(resources.Cast<object>().ToList());
        }
    }
}
