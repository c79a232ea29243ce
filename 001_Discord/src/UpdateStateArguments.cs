/*
 * Carries a state value together with a hash that the caller supplies and getHash returns
 * unchanged.
 */
namespace Discord
{
  public class UpdateStateArguments<T>: Hash
  {
    public long hashCode;
    public T state;
    
    public long getHash()
    {
      return hashCode;
    }
  }
}
