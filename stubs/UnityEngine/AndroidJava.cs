// Stand-in for the Unity engine: AndroidJavaObject and AndroidJavaClass; there is no Java here, so each call is printed to standard error.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string mClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            mClassName = className;
            Print("new", args);
        }

        private protected AndroidJavaObject(string className, bool quiet) { mClassName = className; }

        void Print(string member, object[] args)
        {
            Console.Error.WriteLine(GetType().Name + " " + mClassName + " " + member + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a is string ? "\"" + a + "\"" : a?.ToString() ?? "null")) + ")");
        }

        // Object-valued answers are fresh objects of the class asked for; the rest are default values.
        T Answer<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(mClassName + "." + member, true);
            return default(T);
        }

        public void Call(string methodName, params object[] args) { Print(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Print(methodName, args); return Answer<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { Print("static " + methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Print("static " + methodName, args); return Answer<T>(methodName); }
        public T GetStatic<T>(string fieldName) { Print("get static " + fieldName, null); return Answer<T>(fieldName); }
        public override string ToString() => mClassName;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
