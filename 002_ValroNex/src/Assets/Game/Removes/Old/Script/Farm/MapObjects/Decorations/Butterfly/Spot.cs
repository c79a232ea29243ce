/*
 * Shows a butterfly effect at this spot only while the spot's farm area is unlocked. Awake injects
 * the area handler and the child Butterfly. Start and every area-unlock event re-check the area.
 */
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Decorations.Butterflies
{
    public class Spot : BaseMonoBehaviour
    {
        [SerializeField] string area;
        [Dependency("MyFarm")]
        FarmControllerAreaHandler areaHandler;
        [GetComponentInChildren]
        Butterfly butterfly;

        string Area { get { return this.area; } }

        void Awake()
        {
            BuildUp();
        }

        void Start()
        {
            UpdateButterfly();
        }

        void OnEnable()
        {
            // OnEnable runs after Awake, so areaHandler is already injected when the subscription
            // happens.
            areaHandler.OnAreaUnlocked += UpdateButterfly;
        }

        void OnDisable()
        {
            areaHandler.OnAreaUnlocked -= UpdateButterfly;
        }

        /// <summary>
        /// The area argument is ignored: any unlock re-checks this spot's own area. The default
        /// value lets Start call the method with no argument.
        /// </summary>
        void UpdateButterfly(string area = "")
        {
            var active = areaHandler.IsAreaUnlocked(Area);
            butterfly.gameObject.SetActive(active);
            if (active)
            {
                butterfly.Show();
            }
        }
    }
}
