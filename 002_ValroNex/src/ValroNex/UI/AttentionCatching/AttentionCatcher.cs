/*
 * Attention catcher contract: on/off state, switching, and playing an animation.
 */
namespace ValroNex.UI.AttentionCatching
{
    public interface AttentionCatcher
    {
        bool IsOn { get; }
        void TurnOn();
        void TurnOff();
        void PlayAnimation();
    }
}
