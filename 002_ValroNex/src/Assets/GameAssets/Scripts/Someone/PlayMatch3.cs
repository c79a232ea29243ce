/*
 * A control that can be shown, hidden, made interactable or not, and refreshed from data.
 */
using UnityEngine;

namespace ValroNex.Farm.UI
{
	public interface PlayMatch3
	{
		bool interactable { get; set; }

		void Hide();
		void Show();

		void UpdateData();
	}
}
