// Stand-in for the Android device that Unity's AndroidJavaClass and AndroidJavaObject reach, and
// for ScreenCapture (Unity and the device are not here). Every call is kept in
// Calls ("object:method(args)"); a call for an object gives a new stand-in object named after
// the call; other answers are their default. Nothing is ever paid.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public class AndroidJavaObject {
        public static readonly List<string> Calls = new List<string>();
        readonly string objectName;

        public AndroidJavaObject(string name) {
            objectName = name;
        }

        protected T Answer<T>(string member, object[] args) {
            Calls.Add(objectName + ":" + member + "(" + string.Join(",", args) + ")");
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T);
        }

        public void Call(string methodName, params object[] args) {
            Answer<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args) {
            return Answer<T>(methodName, args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) {
        }

        public T GetStatic<T>(string fieldName) {
            return Answer<T>(fieldName, new object[0]);
        }
    }

    public static class ScreenCapture {
        // Writes a blank 1x1 PNG placeholder: nothing is rendered.
        public static void CaptureScreenshot(string filename) {
            File.WriteAllBytes(filename, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg=="));
        }
    }
}
