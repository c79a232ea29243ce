using System.IO;
using Discord;
using UnityEngine;

namespace ValroNex.Cheater
{
    /// <summary>
    /// Erases the player's saved data: Core's storage, the files under the data folder and PlayerPrefs.
    /// </summary>
    [InjectableObject(InjectableScope.CrossSceneSingleton)]
    public class ClearSave
    {
        public void ClearAll()
        {
            Core.StopAndDestroyAndDestroyStorageIfYouWant(true);

            var dataPath = Application.persistentDataPath;
            if (Directory.Exists(dataPath))
            {
                foreach (var file in Directory.GetFiles(dataPath))
                {
                    File.Delete(file);
                }
            }

            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
    }
}
