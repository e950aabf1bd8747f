// Stand-in for the Unity engine: AndroidJavaClass and AndroidJavaObject, answering the one Java chain the game calls (UnityPlayer.currentActivity → getPackageManager → getInstalledPackages → size / get → packageName) from Host.InstalledPackages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject
    {
        readonly string className;
        object data;

        /// <summary>
        /// Constructor arguments are ignored and no Java object is made, unlike Unity, which calls
        /// the Java constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        static AndroidJavaObject Of(string className, object data) { return new AndroidJavaObject(className) { data = data }; }

        public T Call<T>(string methodName, params object[] args) { return (T)Answer("method", methodName, args); }
        public T Get<T>(string fieldName) { return (T)Answer("field", fieldName, null); }
        public T GetStatic<T>(string fieldName) { return (T)Answer("static field", fieldName, null); }

        object Answer(string kind, string member, object[] args)
        {
            switch (kind + " " + className + "." + member)
            {
                case "static field com.unity3d.player.UnityPlayer.currentActivity":
                    return Of("android.app.Activity", null);
                case "method android.app.Activity.getPackageManager":
                    return Of("android.content.pm.PackageManager", null);
                case "method android.content.pm.PackageManager.getInstalledPackages":
                    return Of("java.util.List", new List<string>(Host.InstalledPackages));
                case "method java.util.List.size":
                    return ((List<string>)data).Count;
                case "method java.util.List.get":
                    return Of("android.content.pm.PackageInfo", ((List<string>)data)[(int)args[0]]);
                case "field android.content.pm.PackageInfo.packageName":
                    return data;
            }
            // Any other member throws here, where Unity would call it on the real Java object.
            throw new AndroidJavaException("java.lang.NoSuchMethodError: no " + kind + " " + member + " in " + className);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
