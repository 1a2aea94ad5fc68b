// The app's process on the phone: each start loads the Android head and the shared app anew, in a load context
// of their own, so that a start begins with fresh static state (GlobalParameter and the like), as a new process
// does (sqlite-net too: it keeps its table mappings by type name). The stand-in libraries and the other packages are
// shared; the device resets the stand-ins' state itself.
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace Stubs.Device
{
    sealed class AppProcess : AssemblyLoadContext
    {
        static readonly string[] AppAssemblies = { "TORTATEC.CustomerApp.Android", "TORTATEC.CustomerApp", "TORTATEC.CustomerApp.resources", "SQLite-net" };

        protected override Assembly Load(AssemblyName name)
        {
            if (System.Array.IndexOf(AppAssemblies, name.Name) < 0)
            {
                return null;
            }
            string folder = Path.GetDirectoryName(typeof(AppProcess).Assembly.Location);
            string path = Path.Combine(folder, string.IsNullOrEmpty(name.CultureName) ? "" : name.CultureName, name.Name + ".dll");
            return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }
}
