/*
 * Flips the referenced Toggle each time OnClick is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour {
    [SerializeField]
    private Toggle toggle;

    public void OnClick() {
        toggle.isOn = !toggle.isOn;
    }
}
