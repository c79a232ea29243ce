/*
 * Base for UI panels. In Awake it calls BuildUp before using its dependency field, then registers
 * itself under its Inspector-set name. BuildFrom is an empty overridable hook.
 */
using ValroNex.UI;
using UnityDI;
using UnityEngine;

namespace ValroNex.UI
{
    public class PanelBehaviour : BaseMonoBehaviour, OrientationChangedListener
    {
        [Dependency]
        protected UiManager uiManager;

        [SerializeField]
        private string panelName;

        protected virtual void Awake()
        {
            BuildUp();
            uiManager.RegisterPanel(panelName, this);
        }

        public virtual void BuildFrom(GameObject other)
        {
            
        }
    }
}
