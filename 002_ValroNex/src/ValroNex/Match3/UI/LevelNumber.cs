/*
 * Shows the started level's index in the child text named "Level". BuildFrom copies that text from
 * another LevelNumber.
 */
using ValroNex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Match3.UI
{
    public class LevelNumber : BaseMonoBehaviour, OrientationChangedListener
    {
        [Dependency]
        protected IMatch3Controller match3Controller;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "Level")]
        private Text levelName;

        void Awake()
        {
            BuildUp();
        }

        public void SetLevel()
        {
            levelName.text = match3Controller.StartedLevel.Index.ToString();
        }

        public void BuildFrom(GameObject other)
        {
            var levelComponent = other.GetComponent<LevelNumber>();
            levelName.text = levelComponent.levelName.text;
        }
    }
}
