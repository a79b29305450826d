// Stand-in for the engine's Java bridge (AndroidJavaObject/AndroidJavaClass): a Java class name is dispatched
// to the C# stand-in class of the same full name (stubs/Plugins), whose static methods answer CallStatic.
// Replies go back as UnitySendMessage does: by GameObject name and method name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly Type type;

        public AndroidJavaObject(string className)
        {
            type = Resolve(className);
        }

        static Type Resolve(string className)
        {
            foreach (Assembly asm in Engine.scriptAssemblies.Concat(AppDomain.CurrentDomain.GetAssemblies()))
            {
                Type t = asm.GetType(className);
                if (t != null)
                {
                    return t;
                }
            }
            throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            MethodInfo m = type.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null)
            {
                throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName);
            }
            m.Invoke(null, args);
        }

        // The stand-in holds no Java reference, so there is nothing to release.
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace com.unity3d.player
{
    // The Java side's way back into the scripts: the message reaches the named GameObject on the main
    // thread at the end of a frame, as UnitySendMessage does.
    public static class UnityPlayer
    {
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            UnityEngine.Engine.AtEndOfFrame(() =>
            {
                UnityEngine.GameObject go = UnityEngine.GameObject.Find(gameObjectName);
                if (go == null)
                {
                    UnityEngine.Debug.Log("UnitySendMessage: GameObject '" + gameObjectName + "' not found");
                    return;
                }
                go.SendMessage(methodName, message, UnityEngine.SendMessageOptions.DontRequireReceiver);
            });
        }
    }
}
