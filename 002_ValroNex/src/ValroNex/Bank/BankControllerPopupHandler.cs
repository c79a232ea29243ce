/*
 * Shows either the full bank popup or a mini popup for a given price.
 */
using System;

namespace ValroNex.Bank
{
    public interface BankControllerPopupHandler
    {
        void ShowBankPopup();
        void ShowMiniBankPopup(int price, Action<bool> onComplete);
    }
}
