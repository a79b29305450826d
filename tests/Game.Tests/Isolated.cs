/*
 * Loads the test assembly and the game's assemblies afresh for each test body, so their static
 * state starts as it does at a launch of the player. Context loads only the names listed in Own
 * from the test folder and leaves every other name to the default context. Run reloads Game.Tests
 * in a new Context, invokes the named static method, rethrows any failure from inside it, and
 * always unloads the context afterwards.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

namespace Game.Tests
{
    // Runs a test body in a load context of its own, so the engine's and the game's statics start clean,
    // as at a launch of the player.
    public static class Isolated
    {
        /// <summary>
        /// These names get new copies per run. Every other assembly gets null from Load and is
        /// shared with the default context.
        /// </summary>
        static readonly string[] Own = { "Game.Tests", "Game", "UnityEngine", "Plugins", "Player" };

        sealed class Context : AssemblyLoadContext
        {
            readonly string dir;

            public Context(string dir) : base(isCollectible: true) { this.dir = dir; }

            protected override Assembly Load(AssemblyName name)
            {
                return Array.IndexOf(Own, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(dir, name.Name + ".dll")) : null;
            }
        }

        public static void Run(Type type, string method)
        {
            string dir = Path.GetDirectoryName(typeof(Isolated).Assembly.Location);
            Context context = new Context(dir);
            try
            {
                Assembly tests = context.LoadFromAssemblyName(new AssemblyName("Game.Tests"));
                // The type is looked up again by FullName because the caller's Type belongs to the
                // default context, not to the reloaded assembly.
                MethodInfo body = tests.GetType(type.FullName).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                body.Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                // Rethrowing the inner exception keeps its original stack trace, so the test
                // reports the assertion that failed rather than the reflection wrapper.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                context.Unload();
            }
        }
    }
}
