namespace ValroNex.Common
{
    /// <summary>
    /// Premium currency (diamonds) moved in an analytics event.
    /// </summary>
    public class KAPremium
    {
        public int diamonds;
        public string transactionId;
    }
}
