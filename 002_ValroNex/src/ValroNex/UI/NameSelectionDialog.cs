/*
 * Lets the player rename an animal. Initialize expects a Data holding the animal; it resets the
 * listeners and the input field, then fills in the current name. Randomize picks from localized
 * default names for the animal's type. OK applies a non-empty name and closes, and Cancel closes
 * without changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using ValroNex.Farm.Settings;
using ValroNex.Farm;
using Discord;

namespace ValroNex.UI
{
	public class NameSelectionDialog : WindowBehaviour
	{
		public class Data
		{
			public AnimalController animal;
		}

		#region Components

		[GetComponent(ComponentLocation.Children, ChildName = "NameInputField")]
		protected InputField nameInputField;

		[GetComponent(ComponentLocation.Children, ChildName = "OkButton")]
		protected Button okButton;

		[GetComponent(ComponentLocation.Children, ChildName = "RandomizeButton")]
		protected Button randomizeButton;

		[GetComponent(ComponentLocation.Children, ChildName = "CancelButton")]
		protected Button cancelButton;

		#endregion

		#region Inject

		[Dependency]
		protected FarmAnimalSettings farmAnimalSettings;

		#endregion

		private Data currentData;

		List<string> randomNamesList = new List<string>();

		public override void Initialize(object data)
		{
			// BuildUp runs only while okButton is still unresolved, which in practice means the
			// first Initialize.
			if (okButton == null)
			{
				BuildUp();
			}

			randomNamesList.Clear();
			okButton.onClick.RemoveAllListeners();
			cancelButton.onClick.RemoveAllListeners();
			randomizeButton.onClick.RemoveAllListeners();
			nameInputField.text = string.Empty;

			// With wrong data an error is logged and the dialog is left with no button listeners
			// and an empty field.
			if (!(data is Data))
			{
				Log.Error("NameSelectionDialog must be initialized with NameSelectionDialog.Data! Received {0}", data == null ? "null" : data.GetType().FullName);
				return;
			}

			currentData = data as Data;
			// This renames the input field's GameObject, not its text; the text is set below.
			nameInputField.name = currentData.animal.Info.Name;
			okButton.onClick.AddListener(OnOkClicked);
			randomizeButton.onClick.AddListener(OnRandomizeClicked);
			cancelButton.onClick.AddListener(OnCancelClicked);

			nameInputField.text = currentData.animal.Info.Name;
		}

		private void OnCancelClicked()
		{
			Close(null);
		}

		void OnRandomizeClicked()
		{
			// The names list is filled once and then reused until the next Initialize clears it;
			// if no settings entry exists it stays empty and Randomize changes nothing.
			if (randomNamesList.Count == 0)
			{
				randomNamesList.Clear();
				var farmAnimalSettingsItem = farmAnimalSettings.GetAnimalTypeData(currentData.animal.Info.Type);
				if (farmAnimalSettingsItem != null)
				{
					foreach (var item in farmAnimalSettingsItem.DefaultNames)
					{
						randomNamesList.Add(Strings.Get(item));
					}
				}
			}

			if (randomNamesList.Count > 1)
			{
				bool isNewName = false;
				string name = "Random";
				// Random picks repeat until one differs from the text in the field, so with names
				// A and B and the field showing A, the result is B.
				while (!isNewName)
				{
					name = randomNamesList[UnityEngine.Random.Range(0, randomNamesList.Count)];
					isNewName = !name.Equals(nameInputField.text);
				}
				nameInputField.text = name;
			}
			else if (randomNamesList.Count == 1)
			{
				nameInputField.text = randomNamesList[0];
			}
		}

		private void OnOkClicked()
		{
			// An empty field leaves the animal's name unchanged, but the dialog still closes.
			if (!string.IsNullOrEmpty(nameInputField.text))
			{
				currentData.animal.SetName(nameInputField.text);
			}
			Close(null);
		}
	}
}
