using System;
using Foundation;
using Client;

namespace AppKit
{
    public static partial class NSObjectExtensions
    {
        public static void Bind(this NSObject observer, string binding, NSObject observable, string keyPath, NSObjectExtensions.BindingOptions options = null)
        {
            if (observer == null || observer.Handle == IntPtr.Zero)
            {
                throw new ArgumentNullException("observer");
            }
            if (string.IsNullOrEmpty(binding))
            {
                throw new ArgumentNullException("binding");
            }
            if (observable == null || observable.Handle == IntPtr.Zero)
            {
                throw new ArgumentNullException("observable");
            }
            if (string.IsNullOrEmpty(keyPath))
            {
                throw new ArgumentNullException("keyPath");
            }
            NSDictionary dictionary = (options != null) ? options.GetDictionary() : null;
            observer.Bind(new NSString(binding), observable, keyPath, dictionary);
        }

        public class BindingOptions
        {
            public BindingOptions()
            {
            }

            public bool ContinuouslyUpdatesValue
            {
                set
                {
                    this.SetValue(AppkitConstants.NSContinuouslyUpdatesValueBindingOption, value);
                }
            }

            public NSObject ValueTransformer
            {
                set
                {
                    this.SetValue(AppkitConstants.NSValueTransformerBindingOption, value);
                }
            }

            public string ValueTransformerName
            {
                set
                {
                    this.SetValue(AppkitConstants.NSValueTransformerNameBindingOption, value);
                }
            }

            public NSDictionary GetDictionary()
            {
                return this._dict;
            }

            private void SetValue(string key, bool value)
            {
                NSString aKey = new NSString(key);
                NSNumber anObject = NSNumber.FromBoolean(value);
                this._dict.SetValueForKey(anObject, aKey);
            }

            private void SetValue(string key, NSObject value)
            {
                NSString aKey = new NSString(key);
                if (value == null || value.Handle == IntPtr.Zero)
                {
                    this._dict.Remove(aKey);
                    return;
                }
                this._dict.SetValueForKey(value, aKey);
            }

            private void SetValue(string key, string value)
            {
                NSString aKey = new NSString(key);
                if (string.IsNullOrEmpty(value))
                {
                    this._dict.Remove(aKey);
                    return;
                }
                NSString anObject = new NSString(value);
                this._dict.SetValueForKey(anObject, aKey);
            }

            private readonly NSMutableDictionary _dict = new NSMutableDictionary();
        }
    }
}
