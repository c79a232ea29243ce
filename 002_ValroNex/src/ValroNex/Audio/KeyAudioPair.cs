/*
 * Serializable key and clip pair for audio lists. The empty constructor sets an empty key and no
 * clip, and the copy constructor copies both references.
 */
using System;
using UnityEngine;

namespace ValroNex.Audio {
    [Serializable]
    public class KeyAudioPair {
        [SerializeField] public string key;
        [SerializeField] public AudioClip clip;


        public KeyAudioPair(string key, AudioClip clip) {
            this.key  = key;
            this.clip = clip;
        }


        public KeyAudioPair() : this(string.Empty, null) {}


        public KeyAudioPair(KeyAudioPair other) : this(other.key, other.clip) {}
    }
}
