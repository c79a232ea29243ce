/*
 * Music and sound on/off flags saved by AudioManager; both default to true.
 */
namespace ValroNex.Audio
{
    public class AudioState
    {
        public bool musicEnabled = true;
        public bool soundsEnabled = true;
    }
}
