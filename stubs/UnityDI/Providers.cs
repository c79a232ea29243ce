// Stand-in for the UnityDI library: object providers that the container asks for instances.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityDI.Providers
{
    public interface IObjectProvider<T>
    {
        T GetObject(Container container, List<object> delayedOnInjected);
        IEnumerator GetObjectAsync(Action<T> onReady, Container container, List<object> delayedOnInjected);
    }

    public class InstanceProvider<T> : IObjectProvider<T>
    {
        private readonly T instance;
        public InstanceProvider(T instance) { this.instance = instance; }
        public T GetObject(Container container, List<object> delayedOnInjected) { return instance; }

        public IEnumerator GetObjectAsync(Action<T> onReady, Container container, List<object> delayedOnInjected)
        {
            onReady(instance);
            yield break;
        }
    }
}
