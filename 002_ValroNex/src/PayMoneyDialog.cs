/*
 * Dialog that asks the player to pay a price in horseshoes. Init must run first to set the
 * message, price and optional callbacks; it enables the pay button only if the balance covers the
 * price at that moment. Both buttons always close the dialog; only a successful payment runs
 * onSubmit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValroNex;
using ValroNex.Inventories;
using ValroNex.UI;
using ValroNex.Triggers;


public class PayMoneyDialog : WindowBehaviour
{
	#region Dependencies

	[UnityDI.Dependency]
	protected ResourceInventoryController resourceInventory;
	
	[UnityDI.Dependency]
	protected TriggerSystem triggerSystem;

    #endregion
	
	#region Serialization

	[SerializeField]
	private Text text;
	[SerializeField]
	private Button payButton;
	[SerializeField]
	private Text priceText;
    
    #endregion
    
    #region fields

    /// <summary>
    /// Kept from Init so the click handler charges the same price that was shown.
    /// </summary>
    private int currentPrice;

    private Action onCancel;
    private Action onSubmit;
    
    #endregion

    #region MonoBehaviour methods
    
    protected override void Awake()
	{
		this.BuildUp();
	}

	#endregion

	#region Class methods

	public void Init(string text, int price, Action onSubmit = null, Action onCancel = null)
	{
		this.text.text = text;
		priceText.text = price.ToString();
		payButton.interactable = resourceInventory.HorseShoes >= price;
        currentPrice = price;
        this.onCancel = onCancel;
        this.onSubmit = onSubmit;
    }
	
	#endregion

	#region Events

	public void OnPayMoneyClicked()
	{
		// The balance is checked again because it may have changed since Init. With price 5 and
		// balance 3, nothing is spent and onSubmit is skipped, but the dialog still closes.
		if (resourceInventory.HorseShoes >= this.currentPrice)
		{
			resourceInventory.SpendHorseShoes(this.currentPrice);
			if (onSubmit != null)
			{
				onSubmit();
			}
		}

		this.Close();
	}
	
	/// <summary>
	/// Runs the cancel callback, if one was given, before closing.
	/// </summary>
	public void OnCloseClicked()
	{
		if (onCancel != null)
		{
			onCancel();
		}

		this.Close();
    }

	#endregion
}
