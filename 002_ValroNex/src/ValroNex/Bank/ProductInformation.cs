/*
 * Lists all product ids, the consumable ones and the non-consumable ones, and maps between ids and
 * BankKey. The id-to-key lookup returns a nullable key.
 */
using System.Collections.Generic;

namespace ValroNex.Bank
{
    public interface ProductInformation
    {
        List<string> GetProductIdList();
        List<string> GetConsumable();
        List<string> GetNonConsumable();
        string GetProductIdByBankKey(BankKey bankKey);
        BankKey? GetBankKeyByProductId(string productId);
    }
}
