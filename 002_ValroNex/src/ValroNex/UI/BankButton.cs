/*
 * Opens the bank popup when the attached button is clicked; BuildUp in Start fills the button and
 * the popup handler before the listener is added.
 */
using UnityEngine;
using UnityEngine.UI;
using ValroNex;
using UnityDI;

namespace ValroNex.UI
{
	[RequireComponent (typeof(Button))]
	public class BankButton : BaseMonoBehaviour 
	{
		[GetComponent(ComponentLocation.Self)]
		private Button button;

		[Dependency]
		protected Bank.BankControllerPopupHandler bankPopupHandler;

		private void Start () 
		{
			BuildUp();
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(OnClick);
		}
		
		private void OnClick () 
		{
			bankPopupHandler.ShowBankPopup();
		}
	}
}
