/*
 * Lets the player pick or type a name for an animal. Init supplies the settings whose DefaultNames
 * feed RandomizeName. ConfirmName runs from the confirm button or from the escape action that Show
 * registers; it raises NameChanged with the typed text and then RenameConfirmed. AutoRename picks
 * a random name and raises only NameChanged. Show and Hide fade the canvas group, and each Show
 * adds ConfirmName to the escape actions while Hide removes it.
 */
using System;
using UnityEngine;
using ValroNex.Farm.Settings;
using UnityEngine.UI;
using DG.Tweening;
using Discord;

namespace ValroNex.Farm.UI
{
    public class ChangeNamePanel : BaseMonoBehaviour
    {
        public event Action<string> NameChanged = (string newName) => { };
        public event Action RenameConfirmed = () => { };

        [GetComponent(ComponentLocation.Self)]
        private CanvasGroup canvasGroup;
        [GetComponent(ComponentLocation.Children, ChildName = "RandomizeNameButton")]
        private Button randomizeButton;  
        [GetComponent(ComponentLocation.Children, ChildName = "ConfirmButton")]
        private Button renameConfirmButton;
        [GetComponent(ComponentLocation.Children, ChildName = "RenameText")]
        private ValroNex.UI.FocusableInputField renameText;

        private FarmAnimalSettingsItem ownerSettings;

        private void Awake()
        {
            BuildUp();
            randomizeButton.onClick.AddListener(RandomizeName);
            renameConfirmButton.onClick.AddListener(ConfirmName);
            renameText.onPointerDown += OnRenamePointerDown;
            renameText.onEndEdit.AddListener(OnRenameEndEdit);
        }

        public void Init(FarmAnimalSettingsItem data)
        {
            ownerSettings = data;
        }

        public void AutoRename()
        {
            RandomizeName();
            // ChangeName is called with no argument, so the randomized text, possibly empty, goes
            // to NameChanged without the emptiness check that ConfirmName applies.
            ChangeName();
        }

        private void RandomizeName()
        {
            // Missing settings are logged but not fatal; the text field is cleared below instead.
            if (ownerSettings == null)
            {
                Log.Error("There are no animal data for animal {0} in FarmAnimalSettings!", gameObject.name);
            }

            if (ownerSettings != null && ownerSettings.DefaultNames.Length > 0)
            {
                // Range with int arguments excludes the maximum, so with three names the index is
                // 0, 1 or 2.
                int random_index = UnityEngine.Random.Range(0, ownerSettings.DefaultNames.Length);
                renameText.text = Strings.Get(ownerSettings.DefaultNames[random_index]);
            }
            else
            {
                renameText.text = string.Empty;
            }
        }

        private void OnRenamePointerDown()
        {
        }

        private void OnRenameEndEdit(string s)
        {
        }

        private void ConfirmName()
        {
            // Spaces are stripped only for this emptiness test. A text of only spaces is refused,
            // while "Bo b" is passed on with its space unchanged.
            var newName = renameText.text.Replace(" ", string.Empty);
            if (newName == string.Empty)
            {
                return;
            }
            ChangeName(renameText.text);
            RenameConfirmed();
        }

        private void ChangeName(string newName = null)
        {
            if (newName == null)
            {
                newName = renameText.text;
            }
            NameChanged(newName);
        }

        public void UpdateName(string currentName)
        {
            renameText.text = currentName;
        }

        public void Show()
        {
            canvasGroup.DOFade(1, 0.2f).OnComplete(() => 
            {
                canvasGroup.blocksRaycasts = true;
            });
            UnityMessageHandler.EscapeActions.Add(ConfirmName);
        }

        public void Hide()
        {
            canvasGroup.blocksRaycasts = false;
            canvasGroup.DOFade(0, 0.2f);
            UnityMessageHandler.EscapeActions.Remove(ConfirmName);
        }
    }
}
