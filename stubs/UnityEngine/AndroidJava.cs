// Stand-in for the Unity engine (not Unity): the Java bridge. Calls go to the stand-in of the phone's
// side (LorbetraPhone); a class, field or method it does not have throws, as Unity's bridge does.
using System;

namespace UnityEngine {
    public class AndroidJavaException : Exception {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        public T GetStatic<T>(string fieldName) => (T)LorbetraPhone.GetStatic(className, fieldName);
        public void Call(string methodName, params object[] args) => LorbetraPhone.Call(className, methodName, args);
        public T Call<T>(string methodName, params object[] args) => (T)LorbetraPhone.Call(className, methodName, args);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
