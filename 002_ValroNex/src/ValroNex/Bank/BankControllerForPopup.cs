/*
 * Requests a purchase by BankKey and reports success or failure through a callback.
 */
using System;

namespace ValroNex.Bank
{
    public interface BankControllerForPopup
    {
        void RequestToBuy(BankKey key, Action<bool> onComplete);
    }
}
