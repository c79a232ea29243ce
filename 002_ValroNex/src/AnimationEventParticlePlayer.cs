/*
 * Starts, pauses, stops or clears one of several serialized particle systems, chosen by a string
 * key. A single string argument is the form Unity animation events can pass, so events can drive
 * these methods directly. Each public method looks up the matching Item and forwards to the
 * ParticleSystem call of the same name. When no entry matches, it logs an error naming the key and
 * this GameObject.
 */
using System;
using System.Collections.Generic;
using Discord;
using ValroNex;
using UnityEngine;

public class AnimationEventParticlePlayer : MonoBehaviour {

    [Serializable]
    public class Item {

        public string key;
        public ParticleSystem particleSystem;
    }

    [SerializeField]
    [OneLineProperty(DrawTitle = false)]
    List<Item> particles = new List<Item>();

    public void PlayParticles(string key) {
        // List.Find scans in order and returns the first match, so a repeated key makes later
        // entries unreachable; an entry whose key is null throws here, because Equals is called on
        // it.
        Item item = particles.Find(x => x.key.Equals(key));
        if (item != null) {
            item.particleSystem.Play();
        }
        else {
            Log.Error("Cannot start particle system with key {0},because none found! ({1})", key, gameObject.name);
        }
    }

    public void PauseParticles(string key) {
        Item item = particles.Find(x => x.key.Equals(key));
        if (item != null) {
            item.particleSystem.Pause();
        }
        else {
            Log.Error("Cannot pause particle system with key {0},because none found! ({1})", key, gameObject.name);
        }
    }

    public void StopParticles(string key) {
        Item item = particles.Find(x => x.key.Equals(key));
        if (item != null) {
            item.particleSystem.Stop();
        }
        else {
            Log.Error("Cannot stop particle system with key {0},because none found! ({1})", key, gameObject.name);
        }
    }

    public void ClearParticles(string key) {
        Item item = particles.Find(x => x.key.Equals(key));
        if (item != null) {
            item.particleSystem.Clear();
        }
        else {
            Log.Error("Cannot clear particle system with key {0},because none found! ({1})", key, gameObject.name);
        }
    }
}
