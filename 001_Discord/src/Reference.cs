namespace Discord
{
    internal interface IReference
    {
        object Value { get; }
        void Reset();
    }

    // Lazy holder of an injected value: created on the first read of Value, created again after a reset.
    public class Reference<T> : IReference
    {
        protected T value;
        private bool created;

        public T Value
        {
            get
            {
                if (!created)
                {
                    created = true;
                    CreateValue();
                }
                return value;
            }
        }

        object IReference.Value
        {
            get { return Value; }
        }

        void IReference.Reset()
        {
            ResetValue();
        }

        protected virtual void CreateValue()
        {
        }

        protected virtual void ResetValue()
        {
            created = false;
        }
    }
}
