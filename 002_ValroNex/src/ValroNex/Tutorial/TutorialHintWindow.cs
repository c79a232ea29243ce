/*
 * Window that closes itself when its switch button is clicked; the listener is added in Awake,
 * after the base setup.
 */
using ValroNex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Tutorial
{
    public class TutorialHintWindow : WindowBehaviour
    {
        [SerializeField] private Button switchButton;

        protected override void Awake()
        {
            base.Awake();
            switchButton.onClick.AddListener(() => Close());
        }
    }
}
