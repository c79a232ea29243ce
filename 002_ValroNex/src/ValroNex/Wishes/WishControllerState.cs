using System.Collections.Generic;

namespace ValroNex.Wishes
{
    /// <summary>
    /// Состояние контроллера запросов. Копится все его время, накладываясь на загруженное сохранение
    /// Сохраняется вместе с WishControllerImplementaion
    /// </summary>
    public class WishControllerState
    {
        // кол-во выполненых запросов для каждого животного
        public Dictionary<Farm.Info.AnimalType, int> fulfilledAnimalsWishes = new Dictionary<Farm.Info.AnimalType, int>();

        public void FulfillAnimalWish(Farm.Info.AnimalType animalType)
        {
            if (fulfilledAnimalsWishes.ContainsKey(animalType))
            {
                fulfilledAnimalsWishes[animalType] += 1;
            }
            else
            {
                fulfilledAnimalsWishes.Add(animalType, 1);
            }
        }
    }
}
