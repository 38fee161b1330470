namespace Daldevel.RemoteDesktopManager
{
    internal class AssemblyInfoAttribute : System.Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
        }
    }
    internal class EmbeddedAssemblyLoader
    {
        static EmbeddedAssemblyLoader()
        {
            System.AppDomain.CurrentDomain.ResourceResolve += new System.ResolveEventHandler(EmbeddedAssemblyLoader.OnResourceResolve);
            System.AppDomain.CurrentDomain.AssemblyResolve += new System.ResolveEventHandler(EmbeddedAssemblyLoader.OnAssemblyResolve);
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string resourceName = EmbeddedAssemblyLoader.GetResourceName(
                executingAssembly
            );
            EmbeddedAssemblyLoader.resourceAssembly = System.Reflection.Assembly.Load(resourceName);
        }
        public EmbeddedAssemblyLoader(
        )
        {
        }
        internal static void Initialize()
        {
        }
        private static System.Reflection.Assembly OnAssemblyResolve(object sender, System.ResolveEventArgs args)
        {
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string resourceName = EmbeddedAssemblyLoader.GetResourceName(
                executingAssembly
            );
            if (args.Name.StartsWith(
                resourceName
            )) {
                System.IO.Stream stream = executingAssembly.GetManifestResourceStream(
                    resourceName
                );
                byte[] rawAssembly = 
                    EmbeddedResourceReader.ReadBytes(
                        97L,
                        stream
                    );
                return System.Reflection.Assembly.Load(rawAssembly);
            }
            return null;
        }
        
        private static string GetResourceName(System.Reflection.Assembly assembly)
        {
            string name = assembly.FullName;
            int commaIndex = name.IndexOf(',');
            if (commaIndex >= 0)
            {
                name = name.Substring(0, commaIndex);
            }
            return name + '&';
        }
        private static System.Reflection.Assembly OnResourceResolve(object sender, System.ResolveEventArgs args)
        {
            if (EmbeddedAssemblyLoader.resourceAssembly != null)
            {
                string[] manifestResourceNames = EmbeddedAssemblyLoader.resourceAssembly.GetManifestResourceNames();
                foreach (string manifestResourceName in manifestResourceNames)
                {
                    if (manifestResourceName == args.Name)
                    {
                        return EmbeddedAssemblyLoader.resourceAssembly;
                    }
                }
                return null;
            }
            return EmbeddedAssemblyLoader.resourceAssembly;
        }
        private static readonly System.Reflection.Assembly resourceAssembly;
    }
}
