using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager
{
	// The string table of the obfuscated build. Its callers ask for a literal by its
	// offset in the table (Get(offset)); the table itself (an embedded resource of
	// length-prefixed UTF-16 strings, read like StringTable) is not in the repository, so the entries below are those
	// recovered from the callers: each is the literal its call site needs, and its length matches the gap to the next
	// offset in the table (1 length byte + 2 bytes a character; 2 length bytes past 127 bytes).
	internal static class RecoveredStringTable
	{
		private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
		{
			// key paths and binding names of the settings editors
			{ 2873, "loginEnabled" },
			{ 2898, "CredentialSourceMode" },
			{ 2939, "value" },
			{ 2950, "Password" },
			{ 2967, "enabled" },
			{ 3412, "isEditable" },
			{ 30704, "Name" },
			{ 49275, "AutoFillLogin" },
			{ 65270, "DashlanePassword" },
			{ 65303, "DashlaneUKI" },
			{ 65326, "DashlaneCredentialSettingsView" },
			{ 65387, "allowNameChange" },
			{ 65418, "EditPasswordComplexityView" },
			{ 65471, "{ENTER}" },
			{ 65486, "IDracWebConnectionSettingsView" },

			// document types (Client.DocumentTypes)
			{ 15533, "NSPlainTextDocumentType" },
			{ 15580, "NSRTFTextDocumentType" },
			{ 15623, "NSRTFDTextDocumentType" },
			{ 15668, "NSMacSimpleTextDocumentType" },
			{ 15723, "NSHTMLTextDocumentType" },
			{ 15768, "NSDocFormatTextDocumentType" },
			{ 15823, "NSWordMLTextDocumentType" },
			{ 15872, "NSOfficeOpenXMLTextDocumentType" },
			{ 15935, "NSWebArchiveTextDocumentType" },
			{ 15992, "NSOpenDocumentTextDocumentType" },

			// frameworks whose constants are read by name
			{ 16053, "/System/Library/Frameworks/Foundation.framework/Foundation" },
			{ 16170, "/System/Library/Frameworks/Quartz.framework/Frameworks/ImageKit.framework/ImageKit" },
			{ 16336, "/System/Library/Frameworks/OpenDirectory.framework/OpenDirectory" },

			// constant names (Client.FoundationConstants, ImageKitConstants, OpenDirectoryConstants)
			{ 202461, "NSAppleScriptErrorBriefMessage" },
			{ 214411, "NSAppleScriptErrorMessage" },
			{ 214462, "NSAppleScriptErrorNumber" },
			{ 214511, "NSAppleScriptErrorRange" },
			{ 224961, "NSDefaultRunLoopMode" },
			{ 225002, "NSRunLoopCommonModes" },
			{ 225043, "NSFileHandleNotificationDataItem" },
			{ 225108, "NSConnectionDidDieNotification" },
			{ 225169, "NSAppleScriptErrorAppName" },
			{ 225220, "IKImageBrowserNSImageRepresentationType" },
			{ 225299, "kODRecordTypeUsers" },
		};

		/// <summary>
		/// Returns the string that starts at the given offset of the table.
		/// </summary>
		internal static string Get(int offset)
		{
			string value;
			if (!Strings.TryGetValue(offset, out value))
			{
				throw new ArgumentOutOfRangeException(nameof(offset), offset, "No string starts at this offset of the string table.");
			}

			return string.Intern(value);
		}
	}
}
