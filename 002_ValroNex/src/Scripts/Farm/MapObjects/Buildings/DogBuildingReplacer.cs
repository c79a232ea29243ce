using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings
{
    /// <summary>
    /// Swaps the dog of the opening scene (tied in thorns) for the plain dog once the game has started.
    /// </summary>
    public class DogBuildingReplacer : BaseMonoBehaviour
    {
        [SerializeField] private GameObject startDog;
        [SerializeField] private GameObject simpleDog;

        public GameObject SimpleDog { get { return simpleDog != null ? simpleDog : gameObject; } }

        public void OnGameStart()
        {
            if (startDog != null)
            {
                startDog.SetActive(false);
            }
            SimpleDog.SetActive(true);
        }
    }
}
