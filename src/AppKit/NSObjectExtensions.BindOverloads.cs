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
