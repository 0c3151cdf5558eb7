using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game keeps static state, so each test runs in a fresh load of the game's assemblies, with a
/// data folder of its own, as a new start of the program would.
/// </summary>
public static class Fresh
{
    static readonly string[] Own = { "Game", "UnityEngine", "Plugins", "run", "Game.Tests" };

    class Context : AssemblyLoadContext
    {
        public Context() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return Array.IndexOf(Own, name.Name) >= 0 ? LoadFromAssemblyPath(path) : null;
        }
    }

    /// <summary>
    /// Runs the body (a lambda capturing nothing) in the fresh load; GAME_DATA_DIR is a new folder.
    /// </summary>
    public static void Run(Action body, string dir = null)
    {
        bool own = dir == null;
        dir = dir ?? NewDir();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        Assembly tests = new Context().LoadFromAssemblyName(typeof(Fresh).Assembly.GetName());
        MethodBase method = tests.ManifestModule.ResolveMethod(body.Method.MetadataToken);
        try
        {
            method.Invoke(method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType, true), null);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            if (own) Directory.Delete(dir, true);
        }
    }

    public static string NewDir()
    {
        return Path.Combine(Path.GetTempPath(), "hexagon-test-" + Guid.NewGuid().ToString("N"));
    }
}
