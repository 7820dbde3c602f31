using System.Collections;
using System.Configuration.Install;
using CustomActions;

namespace RegisterKey
{
    /// <summary>
    /// Does the installer host's part for RegisterProduct: gives it an InstallContext made from
    /// this program's arguments (/keycode=... /appdata=... /licfile=...) and calls Install.
    /// Mono's installutil never hands an installer its context, and Mono's InstallContext keeps
    /// the slashes in parameter names and lowercases values, so the parameters are set here.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            InstallContext context = new InstallContext(null, new string[] { "logtoconsole=true" });
            foreach (string arg in args)
            {
                string[] pair = arg.TrimStart('/', '-').Split(new char[] { '=' }, 2);
                if (pair.Length == 2)
                    context.Parameters[pair[0]] = pair[1];
            }
            RegisterProduct action = new RegisterProduct();
            action.Context = context;
            action.Install(new Hashtable());
        }
    }
}
