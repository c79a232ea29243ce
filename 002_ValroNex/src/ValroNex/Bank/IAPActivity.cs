/*
 * Reports an IsActive flag and lets callers switch it off through Inactive.
 */
namespace ValroNex.Bank
{
    public interface IAPActivity
    {
        bool IsActive { get; }

        void Inactive();
    }
}
