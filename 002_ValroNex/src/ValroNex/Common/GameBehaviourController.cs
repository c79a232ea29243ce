using Discord;
using UnityEngine.SceneManagement;

namespace ValroNex.Common
{
    public static class GameBehaviourController
    {
        /// <summary>
        /// Stops Core (dropping the stored player data when asked) and boots again from the start scene.
        /// </summary>
        public static void Restart(bool destroyStorage = true)
        {
            Core.StopAndDestroyAndDestroyStorageIfYouWant(destroyStorage);
            SceneManager.LoadSceneAsync("StartScene");
        }
    }
}
