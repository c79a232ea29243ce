namespace Discord
{
    public interface Hash
    {
        long getHash();
    }

    // A method of a client component that the server may call back.
    public class Callback
    {
        public string component;
        public string method;

        public Callback()
        {
        }

        public Callback(string component, string method)
        {
            this.component = component;
            this.method = method;
        }
    }
}
