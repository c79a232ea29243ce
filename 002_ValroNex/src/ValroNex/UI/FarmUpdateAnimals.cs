using UnityEngine;

namespace ValroNex.UI
{
    public class FarmUpdateAnimals : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] farmAnimals = new GameObject[0];

        public void SetIconAnimals(int numberFarm)
        {
            for (int i = 0; i < farmAnimals.Length; i++)
            {
                farmAnimals[i].SetActive(i + 1 == numberFarm);
            }
        }
    }
}
