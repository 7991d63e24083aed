// Stand-in for Unity's Java bridge (AndroidJavaClass/AndroidJavaObject), used by the ads area's
// CheckAppInstalled: there is no Java VM here, so making one throws, as it does off Android.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal AndroidJavaObject() { throw new Exception("AndroidJavaObject: no Java VM off Android"); }
        public T GetStatic<T>(string fieldName) { throw new Exception("no Java VM off Android"); }
        public T Call<T>(string methodName, params object[] args) { throw new Exception("no Java VM off Android"); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base() { }
    }
}
