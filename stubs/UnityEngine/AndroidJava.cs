// Stand-in for the game engine's (Unity's) bridge to the Android Java side: AndroidJavaClass and
// AndroidJavaObject call, by name, the public methods of Java-side stand-ins, C# classes in stubs/
// marked [JavaClass("java.class.Name")]. No Java runs. A Java-side stand-in answers the game as a
// plugin does, with UnityPlayer.UnitySendMessage.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Stand-in only: marks a C# class as the stand-in for the Java class of that name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string name;
        public JavaClassAttribute(string name) { this.name = name; }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly Type type;
        readonly object target;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = FindClass(className);
            target = Activator.CreateInstance(type, args);
        }

        protected AndroidJavaObject(Type type, object target)
        {
            this.type = type;
            this.target = target;
        }

        public void Call(string methodName, params object[] args) { Invoke(target, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(target, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(null, methodName, args)); }
        public void Dispose() { }

        internal static Type FindClass(string className)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                {
                    JavaClassAttribute java = t.GetCustomAttribute<JavaClassAttribute>();
                    if (java != null && java.name == className) return t;
                }
            }
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        object Invoke(object on, string methodName, object[] args)
        {
            BindingFlags flags = BindingFlags.Public | (on == null ? BindingFlags.Static : BindingFlags.Instance);
            MethodInfo method = type.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + type.Name + "." + methodName);
            return method.Invoke(on, args);
        }

        static T Wrap<T>(object result)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && result != null) return (T)(object)new AndroidJavaObject(result.GetType(), result);
            return (T)result;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null) { }
    }

    /// <summary>Stand-in for the Java side's com.unity3d.player.UnityPlayer.</summary>
    public static class UnityPlayer
    {
        /// <summary>Calls methodName(message) on the active object named gameObjectName, if there is one.</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            GameObject go = GameObject.Find(gameObjectName);
            if (go != null) go.SendMessage(methodName, message);
        }
    }
}
