/*
 * Lazily builds one object through CreateObject and returns that same instance from every later
 * call, whether it is asked for directly or through a coroutine.
 */
using System;
using System.Collections.Generic;
using UnityDI;
using UnityDI.Providers;

namespace Discord
{
    public abstract class AbstractProvider<T> : IObjectProvider<T> where T : class
    {
        private bool _created = false;
        private T provider;

        protected abstract T CreateObject(Container container);

        public T GetObject(Container container, List<object> delayedOnInjected)
        {
            if (!_created)
            {
                // The flag is set before CreateObject runs, so whichever getter runs first creates
                // the object, and a throwing CreateObject is never retried.
                _created = true;
                provider = CreateObject(container);
            }
            return provider;
        }

        public System.Collections.IEnumerator GetObjectAsync(Action<T> onReady, Container container, List<object> delayedOnInjected)
        {
            if (!_created)
            {
                _created = true;
                provider = CreateObject(container);
            }
            onReady(provider);
            yield break;
        }
    }
}
