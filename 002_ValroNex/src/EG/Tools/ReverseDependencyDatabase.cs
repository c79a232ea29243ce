/*
 * Holds two maps from a string key to a list of strings, plus the time they were built. The nested
 * Dependency and SavedData classes mirror that data as lists of key–assets pairs, the shape
 * Unity's serializer handles in place of Dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EG.Tools
{
    public class ReverseDependencyDatabase
    {
		// when database was generated
        public DateTime lastGenerationTime;
        public Dictionary<string, List<string>> reverseDependencies = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> dependencies        = new Dictionary<string, List<string>>();

        // to allow serialization
        [Serializable]
        class Dependency
        {
            public string key;
            public List<string> assets;
        }

        [Serializable]
        class SavedData
        {
            public DateTime lastGenerationTime;
            public List<Dependency> dependencies = new List<Dependency>();
            public List<Dependency> reverseDependencies = new List<Dependency>();
        }
    }
}
