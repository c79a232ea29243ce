/*
 * ScriptableObject asset holding two editable lists of key-clip pairs, one for music and one for
 * sounds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValroNex.Audio {
    [CreateAssetMenu(fileName = "NewAudioContainer", menuName = "ValroNex/Audio/Container")]
    public class AudioContainer : BaseScriptableObject {
        [SerializeField] List<KeyAudioPair> music = new List<KeyAudioPair>();
        [SerializeField] List<KeyAudioPair> sounds = new List<KeyAudioPair>();

        public List<KeyAudioPair> Music {
            get { return music; }
        }

        public List<KeyAudioPair> Sounds {
            get { return sounds; }
        }


        /// <summary>
        /// Index 0 gives music, 1 gives sounds, and any other index gives null.
        /// </summary>
        public List<KeyAudioPair> this[int index] {
            get {
                switch (index) {
                    case 0:
                        return music;
                    case 1:
                        return sounds;
                    default:
                        return null;
                }
            }
        }
    }
}
