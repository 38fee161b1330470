// NSObjectExtensions: binds a key of an object to the key of the same name of another (a tab page's "Connection" to its
// owner's), so that both show the same value.
using Foundation;

namespace AppKit
{
    public static partial class NSObjectExtensions
    {
        public static void Bind(this NSObject observer, string binding, NSObject observable)
        {
            Bind(observer, binding, observable, binding);
        }

        public static void Bind(this NSObject observer, NSString binding, NSObject observable)
        {
            Bind(observer, binding == null ? null : binding.ToString(), observable);
        }
    }
}
