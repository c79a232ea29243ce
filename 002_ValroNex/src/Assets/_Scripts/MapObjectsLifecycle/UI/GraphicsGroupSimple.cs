using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Farm.UI
{
    /// <summary>The graphics under an object, gathered to be tinted or faded together.</summary>
    public class GraphicsGroupSimple : BaseMonoBehaviour
    {
        public List<Graphic> Graphics { get; private set; }

        public void FindAllChildren()
        {
            Graphics = new List<Graphic>(GetComponentsInChildren<Graphic>(true));
        }
    }
}
