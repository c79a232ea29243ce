/*
 * Blackout overlay contract: show, hide, write-only IsClear and Opacity, and a click event.
 */
using System;

namespace ValroNex.UI
{
    public interface IBlackout
    {
        void Show();
        void Hide();
        bool IsClear { set; }
        float Opacity { set; }
        event Action OnClicked;
    }
}
