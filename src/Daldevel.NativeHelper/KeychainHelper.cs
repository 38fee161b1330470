// KeychainHelper: the keychain queries of the native helper library (the attributes of every saved password, the
// identities, the decryption with an identity's private key), answered from the keychain stand-in (Security) and
// from the user's certificate store, where the identities of this system are.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Foundation;
using ObjCRuntime;
using Security;

namespace Daldevel.NativeHelper {
	public static class KeychainHelper {
		static readonly NSString LabelKey = new NSString ("labl");
		static readonly NSString AccountKey = new NSString ("acct");
		static readonly NSString ServiceKey = new NSString ("svce");
		static readonly NSString ServerKey = new NSString ("srvr");
		static readonly NSString CommentKey = new NSString ("icmt");
		static readonly NSString ClassKey = new NSString ("class");

		static SecRecord [] Passwords {
			get {
				return new [] { SecKind.GenericPassword, SecKind.InternetPassword }
					.SelectMany (kind => SecKeyChain.QueryAsRecord (new SecRecord (kind), int.MaxValue, out _) ?? new SecRecord [0])
					.ToArray ();
			}
		}

		/// <summary>One dictionary of attributes (label, account, service, server, comment) per saved password.</summary>
		public static NSArray AllPasswordsAttributes {
			get {
				var dictionaries = Passwords.Select (r => {
					var attributes = new NSMutableDictionary ();
					attributes [ClassKey] = new NSString (r.Kind == SecKind.GenericPassword ? "genp" : "inet");
					if (r.Label != null)
						attributes [LabelKey] = new NSString (r.Label);
					if (r.Account != null)
						attributes [AccountKey] = new NSString (r.Account);
					if (r.Service != null)
						attributes [ServiceKey] = new NSString (r.Service);
					if (r.Server != null)
						attributes [ServerKey] = new NSString (r.Server);
					if (r.Comment != null)
						attributes [CommentKey] = new NSString (r.Comment);
					return (NSObject) attributes;
				}).ToArray ();
				return NSArray.FromNSObjects (dictionaries);
			}
		}

		/// <summary>The identities: the certificates of the user's store that come with their private key.</summary>
		public static NSArray AllIdentitites {
			get {
				try {
					using (var store = new X509Store (StoreName.My, StoreLocation.CurrentUser)) {
						store.Open (OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
						var identities = store.Certificates.Cast<X509Certificate2> ()
							.Where (c => c.HasPrivateKey)
							.Select (c => NSObjectBox.Box (c))
							.ToArray ();
						return NSArray.FromNSObjects (identities);
					}
				} catch (CryptographicException) {
					return NSArray.FromNSObjects (new NSObject [0]);
				}
			}
		}

		/// <summary>A password is saved under the name (its label, service or server).</summary>
		public static bool ContainsPassword (string name)
		{
			if (string.IsNullOrEmpty (name))
				return false;
			return Passwords.Any (r => r.Label == name || r.Service == name || r.Server == name);
		}

		/// <summary>
		/// Decrypts the data with the private key (the handle of the key object), OAEP or PKCS#1 padding as asked;
		/// the clear bytes come back as base 64, or null with the error set.
		/// </summary>
		public static string DecryptData (NSData data, IntPtr privateKey, NSString padding, out NSError error)
		{
			error = null;
			var key = Runtime.GetNSObject (privateKey);
			var rsa = (key as NSObjectBox)?.Value as RSA ?? ((key as NSObjectBox)?.Value as X509Certificate2)?.GetRSAPrivateKey ();
			if (rsa == null || data == null) {
				error = new NSError (NSError.OsStatusErrorDomain, (nint) (int) SecStatusCode.Param);
				return null;
			}

			try {
				// OAEP unless PKCS#1 is asked (the padding constants are not resolved off macOS: null means OAEP).
				var pkcs1 = padding != null && padding.ToString ().IndexOf ("PKCS1", StringComparison.OrdinalIgnoreCase) >= 0;
				var clear = rsa.Decrypt (data.ToArray (), pkcs1 ? RSAEncryptionPadding.Pkcs1 : RSAEncryptionPadding.OaepSHA1);
				return Convert.ToBase64String (clear);
			} catch (CryptographicException ex) {
				error = new NSError (NSError.OsStatusErrorDomain, (nint) (int) SecStatusCode.Decode, NSDictionary.FromObjectAndKey (new NSString (ex.Message), NSError.LocalizedDescriptionKey));
				return null;
			}
		}
	}
}
