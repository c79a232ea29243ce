// Part of the headless stand-in for the game engine: assertions and Android Java calls.
using System;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception { public AssertionException(string message, string userMessage) : base(message + (userMessage != null ? " " + userMessage : "")) { } }
    public static class Assert
    {
        public static bool raiseExceptions = true;
        static void Fail(string m, string user) { var e = new AssertionException(m, user); if (raiseExceptions) throw e; Debug.LogAssertion(e.Message); }
        public static void IsNull<T>(T value, string message = null) where T : class { if (!(value is Object o ? o == null : value == null)) Fail("Value was not Null", message); }
    }
}

namespace UnityEngine
{
    public class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }

    // No Java VM in the headless player: calls reach no Java code. A getter answers the fallback its caller
    // passes last (the value a device without that stored setting gives), else the type's default.
    public class AndroidJavaObject : IDisposable
    {
        public string className { get; }
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        static T Answer<T>(object[] args) => args != null && args.Length > 0 && args[args.Length - 1] is T t ? t : default;
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Answer<T>(args);
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(args);
        public T Get<T>(string fieldName) => default;
        public void Set<T>(string fieldName, T val) { }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
