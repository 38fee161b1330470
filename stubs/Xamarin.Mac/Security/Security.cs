// Stands in for the macOS framework (Security): the user's keychain, a file in the user's data folder that outlives the
// process, and certificate trust evaluated with the host's certificate store (System.Security.Cryptography.X509Certificates).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;
using Foundation;
using ObjCRuntime;

namespace Security
{
	public enum SecKind
	{
		InternetPassword,
		GenericPassword,
		Certificate,
		Key,
		Identity,
	}

	public enum SecStatusCode
	{
		Success = 0,
		Unimplemented = -4,
		Param = -50,
		Allocate = -108,
		NotAvailable = -25291,
		AuthFailed = -25293,
		DuplicateItem = -25299,
		ItemNotFound = -25300,
		InteractionNotAllowed = -25308,
		Decode = -26275,
	}

	public enum SecAccessible
	{
		Invalid = -1,
		WhenUnlocked,
		AfterFirstUnlock,
		Always,
		WhenUnlockedThisDeviceOnly,
		AfterFirstUnlockThisDeviceOnly,
		AlwaysThisDeviceOnly,
		WhenPasscodeSetThisDeviceOnly,
	}

	public class SecRecord : IDisposable
	{
		public SecRecord () { }

		public SecRecord (SecKind secKind) { Kind = secKind; }

		public SecKind Kind { get; }
		public string Account { get; set; }
		public string Service { get; set; }
		public string Server { get; set; }
		public string Label { get; set; }
		public string Comment { get; set; }
		public string Description { get; set; }
		public string ApplicationLabel { get; set; }
		public string AccessGroup { get; set; }
		public string Path { get; set; }
		public int Port { get; set; }
		public NSData ValueData { get; set; }
		public NSData Generic { get; set; }
		public NSDate CreationDate { get; set; }
		public NSDate ModificationDate { get; set; }
		public SecAccessible Accessible { get; set; }

		public SecRecord Clone () => (SecRecord) MemberwiseClone ();

		/// <summary>True when every attribute the query sets has the same value in this item.</summary>
		internal bool Matches (SecRecord query)
		{
			bool Eq (string q, string v) => q == null || q == v;
			return Kind == query.Kind && Eq (query.Account, Account) && Eq (query.Service, Service) && Eq (query.Server, Server) && Eq (query.Label, Label)
				&& Eq (query.Comment, Comment) && Eq (query.Description, Description) && Eq (query.ApplicationLabel, ApplicationLabel)
				&& Eq (query.AccessGroup, AccessGroup) && Eq (query.Path, Path) && (query.Port == 0 || query.Port == Port);
		}

		internal void CopyAttributes (SecRecord from)
		{
			foreach (var p in typeof (SecRecord).GetProperties ().Where (p => p.CanWrite)) {
				var v = p.GetValue (from);
				if (v != null && !(v is int i && i == 0) && !(v is bool b && !b))
					p.SetValue (this, v);
			}
		}

		public void Dispose () { }
	}

	/// <summary>The keychain: its items are kept in Keychains/login.keychain in the user's data folder ($XDG_DATA_HOME, else
	/// ~/.local/share), read when first used (and when that folder changes) and written on each change.</summary>
	public static class SecKeyChain
	{
		static readonly List<SecRecord> items = new List<SecRecord> ();
		static string file;

		// The items of the keychain file; under lock (items).
		static List<SecRecord> Items {
			get {
				var path = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "Keychains", "login.keychain");
				if (path != file) {
					file = path;
					items.Clear ();
					if (File.Exists (file))
						items.AddRange (XElement.Load (file).Elements ().Select (Read));
				}
				return items;
			}
		}

		static SecRecord Read (XElement element)
		{
			var record = new SecRecord ((SecKind) Enum.Parse (typeof (SecKind), (string) element.Attribute (nameof (SecRecord.Kind))));
			foreach (var a in element.Attributes ().Where (a => a.Name != nameof (SecRecord.Kind))) {
				var p = typeof (SecRecord).GetProperty (a.Name.LocalName);
				p.SetValue (record, p.PropertyType == typeof (NSData) ? NSData.FromArray (Convert.FromBase64String (a.Value))
					: p.PropertyType == typeof (NSDate) ? NSDate.FromTimeIntervalSinceReferenceDate (double.Parse (a.Value, CultureInfo.InvariantCulture))
					: p.PropertyType.IsEnum ? Enum.Parse (p.PropertyType, a.Value) : Convert.ChangeType (a.Value, p.PropertyType, CultureInfo.InvariantCulture));
			}
			return record;
		}

		static void Save ()
		{
			object Text (object v) => v is NSData d ? Convert.ToBase64String (d.ToArray ()) : v is NSDate date ? date.SecondsSinceReferenceDate.ToString ("R", CultureInfo.InvariantCulture) : Convert.ToString (v, CultureInfo.InvariantCulture);
			Directory.CreateDirectory (Path.GetDirectoryName (file));
			new XElement ("keychain", items.Select (i => new XElement ("item", typeof (SecRecord).GetProperties ()
				.Where (p => p.GetValue (i) != null).Select (p => new XAttribute (p.Name, Text (p.GetValue (i))))))).Save (file);
		}

		public static SecStatusCode Add (SecRecord record)
		{
			if (record == null)
				throw new ArgumentNullException (nameof (record));
			lock (items) {
				if (Items.Any (i => i.Kind == record.Kind && i.Account == record.Account && i.Service == record.Service && i.Server == record.Server && i.Label == record.Label && i.Port == record.Port))
					return SecStatusCode.DuplicateItem;
				var copy = record.Clone ();
				copy.CreationDate = copy.ModificationDate = NSDate.Now;
				items.Add (copy);
				Save ();
			}
			return SecStatusCode.Success;
		}

		public static SecStatusCode Remove (SecRecord record)
		{
			lock (items) {
				int n = Items.RemoveAll (i => i.Matches (record));
				if (n > 0)
					Save ();
				return n > 0 ? SecStatusCode.Success : SecStatusCode.ItemNotFound;
			}
		}

		public static SecStatusCode Update (SecRecord query, SecRecord newAttributes)
		{
			lock (items) {
				var found = Items.Where (i => i.Matches (query)).ToList ();
				if (found.Count == 0)
					return SecStatusCode.ItemNotFound;
				foreach (var i in found) {
					i.CopyAttributes (newAttributes);
					i.ModificationDate = NSDate.Now;
				}
				Save ();
			}
			return SecStatusCode.Success;
		}

		public static SecRecord QueryAsRecord (SecRecord query, out SecStatusCode result)
		{
			lock (items) {
				var found = Items.FirstOrDefault (i => i.Matches (query));
				result = found == null ? SecStatusCode.ItemNotFound : SecStatusCode.Success;
				return found?.Clone ();
			}
		}

		public static SecRecord [] QueryAsRecord (SecRecord query, int max, out SecStatusCode result)
		{
			lock (items) {
				var found = Items.Where (i => i.Matches (query)).Take (max).Select (i => i.Clone ()).ToArray ();
				result = found.Length == 0 ? SecStatusCode.ItemNotFound : SecStatusCode.Success;
				return found.Length == 0 ? null : found;
			}
		}

		public static NSData QueryAsData (SecRecord query, bool wantPersistentReference, out SecStatusCode status) => QueryAsRecord (query, out status)?.ValueData;

		public static NSData QueryAsData (SecRecord query) => QueryAsData (query, false, out _);

		public static SecStatusCode AddGenericPassword (string serviceName, string accountName, byte [] password) =>
			Add (new SecRecord (SecKind.GenericPassword) { Service = serviceName, Account = accountName, ValueData = NSData.FromArray (password) });

		public static SecStatusCode FindGenericPassword (string serviceName, string accountName, out byte [] password)
		{
			var r = QueryAsRecord (new SecRecord (SecKind.GenericPassword) { Service = serviceName, Account = accountName }, out var status);
			password = r?.ValueData?.ToArray ();
			return status;
		}
	}

	public enum SecTrustResult
	{
		Invalid,
		Proceed,
		Confirm,
		Deny,
		Unspecified,
		RecoverableTrustFailure,
		FatalTrustFailure,
		ResultOtherError,
	}

	public class SecPolicy : INativeObject, IDisposable
	{
		SecPolicy (bool server, string hostName)
		{
			Server = server;
			HostName = hostName;
		}

		public IntPtr Handle => IntPtr.Zero;

		internal bool Server { get; }

		internal string HostName { get; }

		public static SecPolicy CreateSslPolicy (bool server, string hostName) => new SecPolicy (server, hostName);

		public void Dispose () { }
	}

	public class SecCertificate : INativeObject, IDisposable
	{
		public SecCertificate (X509Certificate certificate) { Certificate = new X509Certificate2 (certificate); }

		public SecCertificate (X509Certificate2 certificate) { Certificate = certificate; }

		public SecCertificate (byte [] data) { Certificate = new X509Certificate2 (data); }

		public SecCertificate (NSData data) : this (data.ToArray ()) { }

		public IntPtr Handle => IntPtr.Zero;

		internal X509Certificate2 Certificate { get; }

		public X509Certificate2 ToX509Certificate2 () => Certificate;

		public void Dispose () { }
	}

	/// <summary>Evaluates a certificate chain against the host's trusted roots, and the host name for SSL policies.</summary>
	public class SecTrust : INativeObject, IDisposable
	{
		readonly X509Certificate2 [] certificates;
		readonly SecPolicy policy;

		public SecTrust (X509Certificate certificate, SecPolicy policy) : this (new [] { new X509Certificate2 (certificate) }, policy) { }

		public SecTrust (X509Certificate2 certificate, SecPolicy policy) : this (new [] { certificate }, policy) { }

		public SecTrust (SecCertificate certificate, SecPolicy policy) : this (new [] { certificate.Certificate }, policy) { }

		public SecTrust (X509CertificateCollection certificates, SecPolicy policy) : this (certificates.Cast<X509Certificate> ().Select (c => new X509Certificate2 (c)).ToArray (), policy) { }

		SecTrust (X509Certificate2 [] certificates, SecPolicy policy)
		{
			this.certificates = certificates;
			this.policy = policy;
		}

		public IntPtr Handle => IntPtr.Zero;

		public nint Count => certificates.Length;

		public SecCertificate this [nint index] => new SecCertificate (certificates [(int) index]);

		public SecTrustResult Evaluate ()
		{
			if (certificates.Length == 0)
				return SecTrustResult.Invalid;
			using (var chain = new X509Chain ()) {
				chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
				foreach (var extra in certificates.Skip (1))
					chain.ChainPolicy.ExtraStore.Add (extra);
				bool ok;
				try {
					ok = chain.Build (certificates [0]);
				} catch (Exception) {
					return SecTrustResult.FatalTrustFailure;
				}
				if (!ok)
					return SecTrustResult.RecoverableTrustFailure;
			}
			if (policy?.HostName != null && !HostMatches (certificates [0], policy.HostName))
				return SecTrustResult.RecoverableTrustFailure;
			return SecTrustResult.Unspecified;
		}

		static bool HostMatches (X509Certificate2 cert, string host)
		{
			var names = new List<string> ();
			foreach (var ext in cert.Extensions) {
				if (ext.Oid?.Value != "2.5.29.17")
					continue;
				foreach (var part in ext.Format (false).Split (new [] { ',', '\n' }, StringSplitOptions.RemoveEmptyEntries)) {
					var p = part.Trim ();
					int eq = p.IndexOfAny (new [] { '=', ':' });
					if (eq > 0 && p.StartsWith ("DNS", StringComparison.OrdinalIgnoreCase))
						names.Add (p.Substring (eq + 1).Trim ());
					else if (eq > 0 && p.StartsWith ("IP", StringComparison.OrdinalIgnoreCase))
						names.Add (p.Substring (eq + 1).Trim ());
				}
			}
			if (names.Count == 0)
				names.Add (cert.GetNameInfo (X509NameType.DnsName, false));
			foreach (var n in names.Where (n => !string.IsNullOrEmpty (n))) {
				if (string.Equals (n, host, StringComparison.OrdinalIgnoreCase))
					return true;
				if (n.StartsWith ("*.", StringComparison.Ordinal)) {
					int dot = host.IndexOf ('.');
					if (dot > 0 && string.Equals (n.Substring (1), host.Substring (dot), StringComparison.OrdinalIgnoreCase))
						return true;
				}
			}
			return false;
		}

		public void Dispose () { }
	}
}
