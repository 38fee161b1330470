using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Copies an NSAppleScript error dictionary into typed properties. A missing key or a value of
    /// the wrong type leaves that property at its default: null strings, zero number, empty range.
    /// </summary>
    public class AppleScriptError
    {
        private string _message;
        private string _briefMessage;
        private long _number;
        // The offset and length into the source where the error occurred. The actual structure is {offset,length}
        private NSRange _range;

        public AppleScriptError(NSDictionary errorDictionary)
        {
            // A null dictionary yields an object with every property at its default.
            if (errorDictionary != null)
            {
                NSString NSAppleScriptErrorMessageKey = new NSString("NSAppleScriptErrorMessage"); // A string that describes the cause of the error
                if (errorDictionary.ContainsKey(NSAppleScriptErrorMessageKey))
                {
                    // The as cast turns a value of another type into null, which is then skipped
                    // instead of throwing.
                    NSString value = errorDictionary.ValueForKey(NSAppleScriptErrorMessageKey) as NSString;
                    if (value != null)
                    {
                        Message = value.ToString();
                    }
                }

                NSString NSAppleScriptErrorBriefMessageKey = new NSString("NSAppleScriptErrorBriefMessage"); // Less verbose error message.
                if (errorDictionary.ContainsKey(NSAppleScriptErrorBriefMessageKey))
                {
                    NSString value = errorDictionary.ValueForKey(NSAppleScriptErrorBriefMessageKey) as NSString;
                    if (value != null)
                    {
                        BriefMessage = value.ToString();
                    }
                }

                NSString NSAppleScriptErrorNumberKey = new NSString("NSAppleScriptErrorNumber"); // AppleScript error number for the error.
                if (errorDictionary.ContainsKey(NSAppleScriptErrorNumberKey))
                {
                    NSNumber value = errorDictionary.ValueForKey(NSAppleScriptErrorNumberKey) as NSNumber;
                    if (value != null)
                    {
                        // Stored as long, so no narrowing happens here.
                        Number = value.LongValue;
                    }
                }

                NSString NSAppleScriptErrorRange = new NSString("NSAppleScriptErrorRange"); // A value containing a pointer to an NSRange structure. The structure indicates which part of the string indicated by the NSAppleScriptErrorAppName key is the cause of the error.
                if (errorDictionary.ContainsKey(NSAppleScriptErrorRange))
                {
                    NSValue value = errorDictionary.ValueForKey(NSAppleScriptErrorRange) as NSValue;
                    if (value != null)
                    {
                        // RangeValue unpacks the boxed NSRange into its location and length.
                        Range = value.RangeValue;
                    }
                }
            }
        }

        /// <summary>
        /// Setters are private, so values are fixed once the constructor has read the dictionary.
        /// </summary>
        public string BriefMessage
        {
            get { return _briefMessage; }
            private set { _briefMessage = value; }
        }

        public string Message
        {
            get { return _message; }
            private set { _message = value; }
        }

        public long Number
        {
            get { return _number; }
            private set { _number = value; }
        }

        public NSRange Range
        {
            get { return _range; }
            private set { _range = value; }
        }
    }
}
