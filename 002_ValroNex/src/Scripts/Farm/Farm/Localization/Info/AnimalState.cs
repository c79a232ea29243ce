using System;
using System.Collections.Generic;

using Discord;

namespace ValroNex.Farm.Info
{
	/// <summary>
	/// Класс анимала.
	/// </summary>
	public class AnimalState : AnimalInfo
	{
		public static int staticNextAnimalId = 1;

		public static int GetNextAnimalId() {

			return staticNextAnimalId++;
		}

		/// <summary>
		/// Пустая инициализация
		/// </summary>
		public AnimalState()
		{
            string str = string.Empty;
			this.Name = str;
			this.Accessory = str;
			this.HasHeart = false;
            this.PurchasedAccessories = new List<string>();
		}

		/// <summary>
		/// Создает анимала по данном анимале(копия в профиле пользователя)
		/// </summary>
		/// <param name="animal"></param>
		public AnimalState(AnimalInfo animal)
		{
			this.Id = GetNextAnimalId();
			this.Type = animal.Type;
			this.Level = animal.Level;
			this.Name = animal.Name;
			this.Accessory = animal.Accessory;
			this.Placement = animal.Placement;
			this.HasHeart = false;
            this.PurchasedAccessories = new List<string>(animal.PurchasedAccessories);
		}

		/// <summary>
		/// Идентификатор животного.
		/// </summary>
		public int Id { get; set; }

		/// <summary>
		/// Вид животного
		/// </summary>
		public AnimalType Type { get; set; }

		/// <summary>
		/// Уровень улучшения животного.
		/// </summary>
		public int Level { get; set; }

		/// <summary>
		/// Имя животного, придумываемое игроком.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Получает или задает аксессуар этого животного (полный путь до id аксессуара).
		/// Если аксессуара нет данное поле сттавить в string.Empty
		/// </summary>
		/// <value>The accessory.</value>
		public string Accessory { get; set; }

        /// <summary>
		/// Получает или задает аксессуары, купленные для этого животного (полный путь до id аксессуара).
        /// </summary>
		public List<string> PurchasedAccessories { get; set; }

		/// <summary>
		/// Has heart
		/// </summary>
		public bool HasHeart { get; set; }

		/// <summary>
		/// Тип размещения животного.
		/// </summary>
		public AnimalPlacementType Placement { get; set; }
	}
}
