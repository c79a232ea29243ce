/*
 * Holds a drop target's mode, Barn or Gift, set in the inspector or through CurrentMode; Start and
 * Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropZone : MonoBehaviour
{
    public enum Mode { Barn, Gift }


    [SerializeField]
    private Mode mode;

    public Mode CurrentMode
    {
        get => mode;
        set => mode = value;
    }


    void Start()
    {

    }

    void Update()
    {

    }
}
