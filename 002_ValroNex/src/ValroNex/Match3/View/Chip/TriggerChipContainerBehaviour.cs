/*
 * A container chip that also shows a move countdown: SetMoveTimer writes the number as text into
 * the TextMesh, so 3 shows "3".
 */
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class TriggerChipContainerBehaviour : ContainerBehaviour, TriggerChip
    {
        [SerializeField]
        private TextMesh text;

        public void SetMoveTimer(int value)
        {
            text.text = value.ToString();
        }
    }
}
