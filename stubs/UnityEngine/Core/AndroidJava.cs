// Stand-in for the engine's Java bridge (AndroidJavaObject/AndroidJavaClass): a Java class name is dispatched
// to the C# stand-in class of the same full name (stubs/Plugins), whose static methods answer CallStatic and
// whose instances answer Call. Replies go back as UnitySendMessage does: by GameObject name and method name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly Type type;
        readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = Resolve(className);
            if (!(this is AndroidJavaClass))
            {
                instance = Activator.CreateInstance(type, args);
            }
        }

        internal AndroidJavaObject(object instance)
        {
            this.instance = instance;
            type = instance.GetType();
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

        object Dispatch(object target, BindingFlags flags, string methodName, object[] args)
        {
            args = args ?? new object[0];
            MethodInfo m = type.GetMethods(BindingFlags.Public | flags).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null)
            {
                throw new Exception("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName);
            }
            object[] unwrapped = args.Select(a => a is AndroidJavaObject ? ((AndroidJavaObject)a).instance : a).ToArray();
            object result = m.Invoke(target, unwrapped);
            return result;
        }

        static T Wrap<T>(object result)
        {
            if (result != null && typeof(T) == typeof(AndroidJavaObject) && !(result is AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(result);
            }
            return (T)result;
        }

        public void CallStatic(string methodName, params object[] args) { Dispatch(null, BindingFlags.Static, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Dispatch(null, BindingFlags.Static, methodName, args)); }
        public void Call(string methodName, params object[] args) { Dispatch(instance, BindingFlags.Instance, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Dispatch(instance, BindingFlags.Instance, methodName, args)); }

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
