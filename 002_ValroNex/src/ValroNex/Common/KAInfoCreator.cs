/*
 * KAInfoCreator builder calls. Location, user stats, balances, flags, AB test and events take no
 * input; download, FTUE, farm and transaction each take an untyped parameters object.
 */
namespace ValroNex.Common
{
    public interface KAInfoCreator
    {
        void CreateLocation();
        void CreateUserStats();
        void CreateBalances();
        void CreateFlags();
        void CreateABTest();
        void CreateDownload(object parameters);
        void CreateFTUE(object parameters);
        void CreateFarm(object parameters);
        void CreateEvents();
        void CreateTransaction(object parameters);
    }
}
