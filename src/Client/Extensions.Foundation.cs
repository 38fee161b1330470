/*
 * Exposes string constants exported by the WebKit and Security system frameworks as NSString
 * properties, looking each symbol up at runtime in the framework binary. Each property reads a
 * Lazy field, so a symbol is resolved on its first read and the cached result is returned
 * afterwards. In both classes a one-argument helper fixes the framework path and passes it to a
 * two-argument helper, which opens the library, reads the exported string and closes the handle.
 */
using System;
using Core.Graphics;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace Client
{
    public static class WebkitConstants
	{
		/// <summary>
		/// The Lazy(Func) constructor defaults to thread-safe execution-and-publication mode, so
		/// concurrent first reads run the lookup once; if the lookup throws, that exception is
		/// cached and rethrown on later reads.
		/// </summary>
		static readonly Lazy<NSString> webViewDidBeginEditingNotification = new Lazy<NSString>(() => GetStringConstant("WebViewDidBeginEditingNotification"));
		static readonly Lazy<NSString> webViewDidChangeNotification = new Lazy<NSString>(() => GetStringConstant("WebViewDidChangeNotification"));
		static readonly Lazy<NSString> webViewDidChangeSelectionNotification = new Lazy<NSString>(() => GetStringConstant("WebViewDidChangeSelectionNotification"));
		static readonly Lazy<NSString> webViewDidChangeTypingStyleNotification = new Lazy<NSString>(() => GetStringConstant("WebViewDidChangeTypingStyleNotification"));
		static readonly Lazy<NSString> webViewDidEndEditingNotification = new Lazy<NSString>(() => GetStringConstant("WebViewDidEndEditingNotification"));
		static readonly Lazy<NSString> webViewProgressEstimateChangedNotification = new Lazy<NSString>(() => GetStringConstant("WebViewProgressEstimateChangedNotification"));
		static readonly Lazy<NSString> webViewProgressFinishedNotification = new Lazy<NSString>(() => GetStringConstant("WebViewProgressFinishedNotification"));
		static readonly Lazy<NSString> webViewProgressStartedNotification = new Lazy<NSString>(() => GetStringConstant("WebViewProgressStartedNotification"));

		/// <summary>
		/// Every property just returns its Lazy field's Value, which triggers the lookup only on
		/// the first access.
		/// </summary>
		public static NSString WebViewDidBeginEditingNotification
		{
			get
			{
				return webViewDidBeginEditingNotification.Value;
			}
		}

		public static NSString WebViewDidChangeNotification
		{
			get
			{
				return webViewDidChangeNotification.Value;
			}
		}

		public static NSString WebViewDidChangeSelectionNotification
		{
			get
			{
				return webViewDidChangeSelectionNotification.Value;
			}
		}

		public static NSString WebViewDidChangeTypingStyleNotification
		{
			get
			{
				return webViewDidChangeTypingStyleNotification.Value;
			}
		}

		public static NSString WebViewDidEndEditingNotification
		{
			get
			{
				return webViewDidEndEditingNotification.Value;
			}
		}

		public static NSString WebViewProgressEstimateChangedNotification
		{
			get
			{
				return webViewProgressEstimateChangedNotification.Value;
			}
		}

		public static NSString WebViewProgressFinishedNotification
		{
			get
			{
				return webViewProgressFinishedNotification.Value;
			}
		}

		public static NSString WebViewProgressStartedNotification
		{
			get
			{
				return webViewProgressStartedNotification.Value;
			}
		}


        /// <summary>
        /// Binds the WebKit framework path so the Lazy initializers above need only the symbol
        /// name.
        /// </summary>
        static NSString GetStringConstant(string symbol)
        {
            return GetStringConstant(symbol, "/System/Library/Frameworks/WebKit.framework/WebKit");
        }
        
        static NSString GetStringConstant(string symbol, string library)
        {
            // Mode 0 passes no flags to dlopen; the handle from this call is used only for the
            // lookup below.
            var handle = Dlfcn.dlopen(library, 0);
            var constant = Dlfcn.GetStringConstant(handle, symbol);
            
            // The handle is closed on every call, so each Lazy initializer opens and releases the
            // library exactly once.
            Dlfcn.dlclose(handle);
            return constant;
        }
    }

    public static class SecurityConstants
    {
		/// <summary>
		/// Same lazy lookup pattern as the WebKit class, here for the padding-key symbols of the
		/// Security framework.
		/// </summary>
		static readonly Lazy<NSString> secPaddingNoneKey = new Lazy<NSString>(() => GetStringConstant("kSecPaddingNoneKey") );
		static readonly Lazy<NSString> secPaddingPKCS1Key = new Lazy<NSString>(() => GetStringConstant("kSecPaddingPKCS1Key") );
		static readonly Lazy<NSString> secPaddingPKCS5Key = new Lazy<NSString>(() => GetStringConstant("kSecPaddingPKCS5Key") );
		static readonly Lazy<NSString> secPaddingPKCS7Key = new Lazy<NSString>(() => GetStringConstant("kSecPaddingPKCS7Key"));
		static readonly Lazy<NSString> secPaddingOAEPKey = new Lazy<NSString>(() => GetStringConstant("kSecPaddingOAEPKey"));

		public static NSString kSecPaddingNoneKey
		{
			get
			{
				return secPaddingNoneKey.Value;
			}
		}

		public static NSString kSecPaddingPKCS1Key
		{
			get
			{
				return secPaddingPKCS1Key.Value;
			}
		}

		public static NSString kSecPaddingPKCS5Key
		{
			get
			{
				return secPaddingPKCS5Key.Value;
			}
		}

		public static NSString kSecPaddingPKCS7Key
		{
			get
			{
				return secPaddingPKCS7Key.Value;
			}
		}

		public static NSString kSecPaddingOAEPKey
		{
			get
			{
				return secPaddingOAEPKey.Value;
			}
		}

		/// <summary>
		/// Binds the Security framework path, the counterpart of the WebKit helper above.
		/// </summary>
		static NSString GetStringConstant(string symbol)
        {
            return GetStringConstant(symbol, "/System/Library/Frameworks/Security.framework/Security");
		}

		/// <summary>
		/// Same open, read and close sequence as the WebKit helper, kept separate because each
		/// class holds its own private helpers.
		/// </summary>
		static NSString GetStringConstant(string symbol, string library)
        {
			var handle = Dlfcn.dlopen(library, 0);

            var constant = Dlfcn.GetStringConstant(handle, symbol);

			Dlfcn.dlclose(handle);

			return constant;            
		}
	}
}
