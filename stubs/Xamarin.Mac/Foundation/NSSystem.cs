// Stands in for the macOS framework (Foundation): the bundle, user defaults, process info and file manager, mapped
// onto the Linux host (paths relative to the executable, ~/.config for Application Support, real file operations),
// cookies kept in memory, and AppleScript, Apple events, user notifications and distributed objects, which the host lacks.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using ObjCRuntime;

namespace Foundation
{
	public class NSBundle : NSObject
	{
		static NSBundle main;
		readonly string path;
		readonly Assembly assembly;

		NSBundle (string path, Assembly assembly)
		{
			this.path = path;
			this.assembly = assembly;
		}

		public static NSBundle MainBundle {
			get {
				if (main == null) {
					var asm = Assembly.GetEntryAssembly ();
					var exe = asm?.Location;
					main = new NSBundle (string.IsNullOrEmpty (exe) ? AppDomain.CurrentDomain.BaseDirectory : Path.GetDirectoryName (exe), asm);
				}
				return main;
			}
		}

		public static NSBundle FromPath (string path) => Directory.Exists (path) ? new NSBundle (Path.GetFullPath (path), null) : null;

		public static NSBundle [] _AllBundles => new [] { MainBundle };

		public virtual string ExecutablePath => assembly?.Location;

		public virtual string BundleIdentifier {
			get {
				var name = (assembly ?? Assembly.GetEntryAssembly ())?.GetName ().Name ?? "application";
				var company = Attribute<AssemblyCompanyAttribute> ()?.Company;
				var prefix = string.IsNullOrWhiteSpace (company) ? "org" : "org." + new string (company.Where (char.IsLetterOrDigit).ToArray ()).ToLowerInvariant ();
				return prefix + "." + name.ToLowerInvariant ();
			}
		}

		T Attribute<T> () where T : Attribute => assembly?.GetCustomAttributes (typeof (T), false).OfType<T> ().FirstOrDefault ();

		/// <summary>The Info.plist values, drawn from the assembly's attributes.</summary>
		public virtual NSDictionary InfoDictionary {
			get {
				var d = new NSMutableDictionary ();
				var name = assembly?.GetName ();
				var info = Attribute<AssemblyInformationalVersionAttribute> ()?.InformationalVersion;
				var file = Attribute<AssemblyFileVersionAttribute> ()?.Version;
				var version = name?.Version?.ToString () ?? "1.0";
				d ["CFBundleIdentifier"] = new NSString (BundleIdentifier);
				d ["CFBundleName"] = new NSString (Attribute<AssemblyProductAttribute> ()?.Product ?? name?.Name ?? string.Empty);
				d ["CFBundleDisplayName"] = new NSString (Attribute<AssemblyTitleAttribute> ()?.Title ?? name?.Name ?? string.Empty);
				d ["CFBundleExecutable"] = new NSString (name?.Name ?? string.Empty);
				d ["CFBundleShortVersionString"] = new NSString (info ?? file ?? version);
				d ["CFBundleVersion"] = new NSString (file ?? version);
				d ["NSHumanReadableCopyright"] = new NSString (Attribute<AssemblyCopyrightAttribute> ()?.Copyright ?? string.Empty);
				return d;
			}
		}

		public virtual string PathForResource (string name, string ofType) => PathForResource (name, ofType, null);

		public virtual string PathForResource (string name, string ofType, string subpath)
		{
			var file = string.IsNullOrEmpty (ofType) ? name : name + "." + ofType;
			foreach (var dir in new [] { Path.Combine (path, subpath ?? string.Empty), Path.Combine (path, "Resources", subpath ?? string.Empty) }) {
				var p = Path.Combine (dir, file);
				if (File.Exists (p) || Directory.Exists (p))
					return p;
			}
			return null;
		}

		public virtual string LocalizedString (string key, string value, string table) => string.IsNullOrEmpty (value) ? key : value;

		public virtual bool Load () => true;

		public virtual bool IsLoaded => true;
	}

	public class NSUserDefaults : NSObject
	{
		static NSUserDefaults standard;
		readonly Dictionary<string, NSObject> values = new Dictionary<string, NSObject> ();
		readonly Dictionary<string, NSObject> registered = new Dictionary<string, NSObject> ();

		public NSUserDefaults () { }

		public NSUserDefaults (string suiteName) { }

		public static NSUserDefaults StandardUserDefaults => standard ?? (standard = new NSUserDefaults ());

		public virtual NSObject this [string key] {
			get => ObjectForKey (key);
			set => SetValueForKey (value, new NSString (key));
		}

		public virtual NSObject ObjectForKey (string defaultName)
		{
			lock (values) {
				if (values.TryGetValue (defaultName, out var v))
					return v;
				return registered.TryGetValue (defaultName, out v) ? v : null;
			}
		}

		public void SetValue (NSObject value, string key) => SetValueForKey (value, new NSString (key));

		public override void SetValueForKey (NSObject value, NSString key)
		{
			string k = key;
			WillChangeValue (k);
			lock (values) {
				if (value == null)
					values.Remove (k);
				else
					values [k] = value;
			}
			DidChangeValue (k);
		}

		public override NSObject ValueForKey (NSString key) => ObjectForKey (key);

		public virtual void RemoveObject (string defaultName) => SetValueForKey (null, new NSString (defaultName));

		double Number (string key)
		{
			var o = ObjectForKey (key);
			if (o is NSNumber n)
				return n.DoubleValue;
			if (o is NSString s && double.TryParse (s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d))
				return d;
			if (o is NSString b)
				return string.Equals (b, "YES", StringComparison.OrdinalIgnoreCase) || string.Equals (b, "true", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
			return 0;
		}

		public virtual bool BoolForKey (string defaultName) => Number (defaultName) != 0;

		public virtual void SetString (string value, string defaultName) => SetValueForKey (value == null ? null : new NSString (value), new NSString (defaultName));

		public virtual NSDictionary ToDictionary ()
		{
			var d = new NSMutableDictionary ();
			lock (values) {
				foreach (var p in registered)
					d [p.Key] = p.Value;
				foreach (var p in values)
					d [p.Key] = p.Value;
			}
			return d;
		}
	}

	public struct NSOperatingSystemVersion
	{
		public nint Major;
		public nint Minor;
		public nint PatchVersion;

		public NSOperatingSystemVersion (nint major, nint minor, nint patchVersion)
		{
			Major = major;
			Minor = minor;
			PatchVersion = patchVersion;
		}

		public override string ToString () => Major + "." + Minor + "." + PatchVersion;
	}

	public class NSProcessInfo : NSObject
	{
		public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo ();

		public virtual string [] Arguments => System.Environment.GetCommandLineArgs ();

		public virtual NSDictionary Environment {
			get {
				var d = new NSMutableDictionary ();
				foreach (System.Collections.DictionaryEntry e in System.Environment.GetEnvironmentVariables ())
					d [e.Key.ToString ()] = new NSString (e.Value?.ToString ());
				return d;
			}
		}

		public virtual int ProcessIdentifier => Process.GetCurrentProcess ().Id;

		public virtual string ProcessName => Process.GetCurrentProcess ().ProcessName;

		public virtual string HostName => System.Net.Dns.GetHostName ();

		public virtual nint ProcessorCount => System.Environment.ProcessorCount;

		/// <summary>The host's kernel version (the host is not macOS).</summary>
		public virtual NSOperatingSystemVersion OperatingSystemVersion {
			get {
				var v = System.Environment.OSVersion.Version;
				return new NSOperatingSystemVersion (v.Major, Math.Max (v.Minor, 0), Math.Max (v.Build, 0));
			}
		}

		public virtual string OperatingSystemVersionString => System.Environment.OSVersion.VersionString;
	}

	[Flags]
	public enum NSActivityOptions : ulong
	{
		IdleDisplaySleepDisabled = 1UL << 40,
		IdleSystemSleepDisabled = 1UL << 20,
		SuddenTerminationDisabled = 1UL << 14,
		AutomaticTerminationDisabled = 1UL << 15,
		UserInitiated = 0x00FFFFFFUL | IdleSystemSleepDisabled,
		Background = 0x000000FFUL,
		LatencyCritical = 0xFF00000000UL,
	}

	public enum NSSearchPathDirectory : ulong
	{
		ApplicationDirectory = 1,
		DemoApplicationDirectory,
		DeveloperApplicationDirectory,
		AdminApplicationDirectory,
		LibraryDirectory,
		DeveloperDirectory,
		UserDirectory,
		DocumentationDirectory,
		DocumentDirectory,
		CoreServiceDirectory,
		AutosavedInformationDirectory = 11,
		DesktopDirectory = 12,
		CachesDirectory = 13,
		ApplicationSupportDirectory = 14,
		DownloadsDirectory = 15,
		InputMethodsDirectory = 16,
		MoviesDirectory = 17,
		MusicDirectory = 18,
		PicturesDirectory = 19,
		PrinterDescriptionDirectory = 20,
		SharedPublicDirectory = 21,
		PreferencePanesDirectory = 22,
		ItemReplacementDirectory = 99,
		AllApplicationsDirectory = 100,
		AllLibrariesDirectory = 101,
		TrashDirectory = 102,
	}

	[Flags]
	public enum NSSearchPathDomain : ulong
	{
		None = 0,
		User = 1,
		Local = 2,
		Network = 4,
		System = 8,
		All = 0x0ffff,
	}

	[Flags]
	public enum NSVolumeEnumerationOptions : ulong
	{
		None = 0,
		SkipHiddenVolumes = 1 << 1,
		ProduceFileReferenceUrls = 1 << 2,
	}

	[Flags]
	public enum NSFileManagerItemReplacementOptions : ulong
	{
		None = 0,
		UsingNewMetadataOnly = 1,
		WithoutDeletingBackupItem = 2,
	}

	public static class NSSearchPath
	{
		public static string [] GetDirectories (NSSearchPathDirectory directory, NSSearchPathDomain domainMask, bool expandTilde = true)
		{
			var list = new List<string> ();
			if ((domainMask & NSSearchPathDomain.User) != 0) {
				var p = UserPath (directory);
				if (p != null)
					list.Add (expandTilde ? p : Tilde (p));
			}
			if ((domainMask & (NSSearchPathDomain.Local | NSSearchPathDomain.System)) != 0) {
				var p = SystemPath (directory);
				if (p != null)
					list.Add (p);
			}
			return list.ToArray ();
		}

		static string Tilde (string p)
		{
			var home = Environment.GetFolderPath (Environment.SpecialFolder.UserProfile);
			return p.StartsWith (home, StringComparison.Ordinal) ? "~" + p.Substring (home.Length) : p;
		}

		static string Home => Environment.GetFolderPath (Environment.SpecialFolder.UserProfile);

		static string Xdg (string name, string fallback)
		{
			// the XDG user directories of the desktop, when it has them
			var file = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData), "user-dirs.dirs");
			if (File.Exists (file)) {
				foreach (var line in File.ReadAllLines (file)) {
					if (!line.StartsWith ("XDG_" + name + "_DIR=", StringComparison.Ordinal))
						continue;
					var v = line.Substring (line.IndexOf ('=') + 1).Trim ('"').Replace ("$HOME", Home);
					if (v.Length > 0)
						return v;
				}
			}
			return Path.Combine (Home, fallback);
		}

		internal static string UserPath (NSSearchPathDirectory directory)
		{
			switch (directory) {
			case NSSearchPathDirectory.UserDirectory: return Path.GetDirectoryName (Home);
			case NSSearchPathDirectory.DocumentDirectory: return Xdg ("DOCUMENTS", "Documents");
			case NSSearchPathDirectory.DesktopDirectory: return Xdg ("DESKTOP", "Desktop");
			case NSSearchPathDirectory.DownloadsDirectory: return Xdg ("DOWNLOAD", "Downloads");
			case NSSearchPathDirectory.MusicDirectory: return Xdg ("MUSIC", "Music");
			case NSSearchPathDirectory.PicturesDirectory: return Xdg ("PICTURES", "Pictures");
			case NSSearchPathDirectory.MoviesDirectory: return Xdg ("VIDEOS", "Videos");
			case NSSearchPathDirectory.SharedPublicDirectory: return Xdg ("PUBLICSHARE", "Public");
			case NSSearchPathDirectory.ApplicationSupportDirectory: return Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData);
			case NSSearchPathDirectory.CachesDirectory: return Environment.GetEnvironmentVariable ("XDG_CACHE_HOME") is string c && c.Length > 0 ? c : Path.Combine (Home, ".cache");
			case NSSearchPathDirectory.LibraryDirectory: return Path.Combine (Home, ".local", "share");
			case NSSearchPathDirectory.ApplicationDirectory: return Path.Combine (Home, ".local", "bin");
			case NSSearchPathDirectory.TrashDirectory: return Path.Combine (Home, ".local", "share", "Trash", "files");
			case NSSearchPathDirectory.AutosavedInformationDirectory: return Path.Combine (Home, ".local", "share", "Autosave Information");
			}
			return null;
		}

		static string SystemPath (NSSearchPathDirectory directory)
		{
			switch (directory) {
			case NSSearchPathDirectory.ApplicationDirectory: return "/usr/bin";
			case NSSearchPathDirectory.LibraryDirectory: return "/usr/lib";
			case NSSearchPathDirectory.ApplicationSupportDirectory: return "/usr/share";
			case NSSearchPathDirectory.CachesDirectory: return "/var/cache";
			case NSSearchPathDirectory.UserDirectory: return "/home";
			}
			return null;
		}
	}

	public class NSFileAttributes
	{
		public bool? Busy { get; set; }
		public NSDate CreationDate { get; set; }
		public bool? Immutable { get; set; }
		public NSDate ModificationDate { get; set; }
		public short? PosixPermissions { get; set; }
		public ulong? Size { get; set; }
		public NSFileType? Type { get; set; }
	}

	public enum NSFileType
	{
		Directory,
		Regular,
		SymbolicLink,
		Socket,
		CharacterSpecial,
		BlockSpecial,
		Unknown,
	}

	public class NSFileManager : NSObject
	{
		public static NSFileManager DefaultManager { get; } = new NSFileManager ();

		public virtual bool FileExists (string path) => File.Exists (path) || Directory.Exists (path);

		public bool FileExists (string path, ref bool isDirectory)
		{
			isDirectory = Directory.Exists (path);
			return isDirectory || File.Exists (path);
		}

		static bool Mono (string path, Func<int, bool> test)
		{
			var mode = StatMode (path);
			return mode.HasValue && test (mode.Value);
		}

		[System.Runtime.InteropServices.DllImport ("libc", EntryPoint = "chmod", SetLastError = true)]
		static extern int chmod (string path, uint mode);

		static int? StatMode (string path)
		{
			// stat(1) is there on every Linux host; the mode comes back in octal
			try {
				var psi = new ProcessStartInfo ("stat", "-L -c %a \"" + path.Replace ("\"", "\\\"") + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
				using (var p = Process.Start (psi)) {
					var o = p.StandardOutput.ReadToEnd ().Trim ();
					p.WaitForExit ();
					return p.ExitCode == 0 ? Convert.ToInt32 (o, 8) : (int?) null;
				}
			} catch (Exception) {
				return null;
			}
		}

		public bool CreateDirectory (string path, bool createIntermediates, NSDictionary attributes, out NSError error)
		{
			error = null;
			try {
				if (!createIntermediates && !Directory.Exists (Path.GetDirectoryName (path.TrimEnd ('/'))))
					throw new DirectoryNotFoundException (path);
				Directory.CreateDirectory (path);
				return true;
			} catch (Exception e) {
				error = NSError.FromException (e);
				return false;
			}
		}

		public bool CreateDirectory (string path, bool createIntermediates, NSFileAttributes attributes, out NSError error)
		{
			var ok = CreateDirectory (path, createIntermediates, (NSDictionary) null, out error);
			if (ok && attributes != null)
				SetAttributes (attributes, path);
			return ok;
		}

		public bool CreateDirectory (NSUrl url, bool createIntermediates, NSDictionary attributes, out NSError error) => CreateDirectory (url.Path, createIntermediates, attributes, out error);

		public bool Remove (string path, out NSError error)
		{
			error = null;
			try {
				if (Directory.Exists (path))
					Directory.Delete (path, true);
				else if (File.Exists (path))
					File.Delete (path);
				else
					throw new FileNotFoundException (path);
				return true;
			} catch (Exception e) {
				error = NSError.FromException (e);
				return false;
			}
		}

		public bool Remove (NSUrl url, out NSError error) => Remove (url.Path, out error);

		public bool Copy (string srcPath, string dstPath, out NSError error)
		{
			error = null;
			try {
				if (FileExists (dstPath))
					throw new IOException ("\"" + Path.GetFileName (dstPath) + "\" couldn’t be copied because an item with the same name already exists.");
				if (Directory.Exists (srcPath))
					CopyDirectory (srcPath, dstPath);
				else
					File.Copy (srcPath, dstPath);
				return true;
			} catch (Exception e) {
				error = NSError.FromException (e);
				return false;
			}
		}

		public bool Copy (NSUrl srcUrl, NSUrl dstUrl, out NSError error) => Copy (srcUrl.Path, dstUrl.Path, out error);

		static void CopyDirectory (string src, string dst)
		{
			Directory.CreateDirectory (dst);
			foreach (var f in Directory.GetFiles (src))
				File.Copy (f, Path.Combine (dst, Path.GetFileName (f)));
			foreach (var d in Directory.GetDirectories (src))
				CopyDirectory (d, Path.Combine (dst, Path.GetFileName (d)));
		}

		public bool Move (string srcPath, string dstPath, out NSError error)
		{
			error = null;
			try {
				if (FileExists (dstPath))
					throw new IOException ("\"" + Path.GetFileName (dstPath) + "\" couldn’t be moved because an item with the same name already exists.");
				if (Directory.Exists (srcPath))
					Directory.Move (srcPath, dstPath);
				else
					File.Move (srcPath, dstPath);
				return true;
			} catch (Exception e) {
				error = NSError.FromException (e);
				return false;
			}
		}

		public bool Move (NSUrl srcUrl, NSUrl dstUrl, out NSError error) => Move (srcUrl.Path, dstUrl.Path, out error);

		/// <summary>Moves the item into the desktop trash (the freedesktop.org trash layout).</summary>
		public bool TrashItem (NSUrl url, out NSUrl resultingItemUrl, out NSError error)
		{
			resultingItemUrl = null;
			error = null;
			try {
				var src = url.Path;
				if (!FileExists (src))
					throw new FileNotFoundException (src);
				var files = NSSearchPath.UserPath (NSSearchPathDirectory.TrashDirectory);
				var info = Path.Combine (Path.GetDirectoryName (files), "info");
				Directory.CreateDirectory (files);
				Directory.CreateDirectory (info);
				var name = Path.GetFileName (src.TrimEnd ('/'));
				var target = name;
				for (int i = 2; FileExists (Path.Combine (files, target)) || File.Exists (Path.Combine (info, target + ".trashinfo")); i++)
					target = Path.GetFileNameWithoutExtension (name) + " " + i + Path.GetExtension (name);
				File.WriteAllText (Path.Combine (info, target + ".trashinfo"),
					"[Trash Info]\nPath=" + Uri.EscapeUriString (Path.GetFullPath (src)) + "\nDeletionDate=" + DateTime.Now.ToString ("yyyy-MM-ddTHH:mm:ss") + "\n");
				var dst = Path.Combine (files, target);
				if (Directory.Exists (src))
					Directory.Move (src, dst);
				else
					File.Move (src, dst);
				resultingItemUrl = NSUrl.FromFilename (dst);
				return true;
			} catch (Exception e) {
				error = NSError.FromException (e);
				return false;
			}
		}

		public NSFileAttributes GetAttributes (string path) => GetAttributes (path, out _);

		public NSFileAttributes GetAttributes (string path, out NSError error)
		{
			error = null;
			try {
				FileSystemInfo info = Directory.Exists (path) ? (FileSystemInfo) new DirectoryInfo (path) : new FileInfo (path);
				if (!info.Exists)
					throw new FileNotFoundException (path);
				var mode = StatMode (path);
				return new NSFileAttributes {
					CreationDate = (NSDate) info.CreationTimeUtc,
					ModificationDate = (NSDate) info.LastWriteTimeUtc,
					Size = info is FileInfo fi ? (ulong) fi.Length : 0,
					Type = info is DirectoryInfo ? NSFileType.Directory : (info.Attributes & FileAttributes.ReparsePoint) != 0 ? NSFileType.SymbolicLink : NSFileType.Regular,
					PosixPermissions = mode.HasValue ? (short?) mode.Value : null,
					Immutable = info is FileInfo f2 && f2.IsReadOnly,
				};
			} catch (Exception e) {
				error = NSError.FromException (e);
				return null;
			}
		}

		public bool SetAttributes (NSFileAttributes attributes, string path) => SetAttributes (attributes, path, out _);

		public bool SetAttributes (NSFileAttributes attributes, string path, out NSError error)
		{
			error = null;
			try {
				if (!FileExists (path))
					throw new FileNotFoundException (path);
				if (attributes.PosixPermissions.HasValue && chmod (path, (uint) attributes.PosixPermissions.Value) != 0)
					throw new UnauthorizedAccessException ("chmod failed for " + path);
				if (attributes.ModificationDate != null) {
					if (Directory.Exists (path))
						Directory.SetLastWriteTimeUtc (path, (DateTime) attributes.ModificationDate);
					else
						File.SetLastWriteTimeUtc (path, (DateTime) attributes.ModificationDate);
				}
				return true;
			} catch (Exception e) {
				error = NSError.FromException (e);
				return false;
			}
		}

		public NSUrl GetUrl (NSSearchPathDirectory directory, NSSearchPathDomain domain, NSUrl url, bool shouldCreate, out NSError error)
		{
			error = null;
			var path = NSSearchPath.GetDirectories (directory, domain, true).FirstOrDefault ();
			if (directory == NSSearchPathDirectory.ItemReplacementDirectory)
				path = Path.Combine (Path.GetTempPath (), "(A Document Being Saved By " + Process.GetCurrentProcess ().ProcessName + ")");
			if (path == null) {
				error = new NSError (NSError.CocoaErrorDomain, 4);
				return null;
			}
			if (shouldCreate) {
				try {
					Directory.CreateDirectory (path);
				} catch (Exception e) {
					error = NSError.FromException (e);
					return null;
				}
			}
			return new NSUrl (path, true);
		}

		/// <summary>The mounted file systems of the host (from /proc/mounts); the kernel's own are hidden volumes.</summary>
		public NSUrl [] GetMountedVolumes (NSArray properties, NSVolumeEnumerationOptions options)
		{
			var result = new List<NSUrl> ();
			string [] lines;
			try {
				lines = File.ReadAllLines ("/proc/mounts");
			} catch (IOException) {
				return result.ToArray ();
			}
			var hiddenTypes = new HashSet<string> { "proc", "sysfs", "devtmpfs", "devpts", "tmpfs", "cgroup", "cgroup2", "securityfs", "pstore", "debugfs", "tracefs", "mqueue", "hugetlbfs", "configfs", "fusectl", "bpf", "autofs", "binfmt_misc", "overlay", "nsfs", "efivarfs", "rpc_pipefs", "squashfs" };
			foreach (var line in lines) {
				var parts = line.Split (' ');
				if (parts.Length < 3)
					continue;
				var mount = parts [1].Replace ("\\040", " ");
				bool hidden = hiddenTypes.Contains (parts [2]) || mount.StartsWith ("/proc", StringComparison.Ordinal) || mount.StartsWith ("/sys", StringComparison.Ordinal) || mount.StartsWith ("/dev", StringComparison.Ordinal) || mount.StartsWith ("/run", StringComparison.Ordinal) || mount.StartsWith ("/snap", StringComparison.Ordinal);
				if (hidden && (options & NSVolumeEnumerationOptions.SkipHiddenVolumes) != 0)
					continue;
				var url = new NSUrl (mount, true);
				url.resources ["NSURLVolumeNameKey"] = new NSString (mount == "/" ? Environment.MachineName : Path.GetFileName (mount));
				url.resources ["NSURLVolumeLocalizedNameKey"] = url.resources ["NSURLVolumeNameKey"];
				url.resources ["NSURLVolumeURLKey"] = url;
				result.Add (url);
			}
			return result.ToArray ();
		}
	}

	public class NSHttpCookie : NSObject
	{
		public NSHttpCookie (string name, string value, string path = "/", string domain = null)
		{
			Name = name;
			Value = value;
			Path = path ?? "/";
			Domain = domain;
		}

		public NSHttpCookie (System.Net.Cookie cookie) : this (cookie.Name, cookie.Value, cookie.Path, cookie.Domain)
		{
			IsSecure = cookie.Secure;
			IsHttpOnly = cookie.HttpOnly;
			ExpiresDate = cookie.Expires == DateTime.MinValue ? null : (NSDate) cookie.Expires.ToUniversalTime ();
		}

		public virtual string Name { get; }
		public virtual string Value { get; }
		public virtual string Path { get; }
		public virtual string Domain { get; }
		public virtual NSDate ExpiresDate { get; }
		public virtual bool IsSecure { get; }
		public virtual bool IsHttpOnly { get; }

		internal bool Matches (NSUrl url)
		{
			var host = url?.Host;
			if (host == null)
				return false;
			var domain = (Domain ?? string.Empty).TrimStart ('.');
			bool hostOk = domain.Length == 0 || string.Equals (host, domain, StringComparison.OrdinalIgnoreCase) || host.EndsWith ("." + domain, StringComparison.OrdinalIgnoreCase);
			var path = url.Path ?? "/";
			return hostOk && path.StartsWith (Path ?? "/", StringComparison.Ordinal) && (!IsSecure || url.Scheme == "https");
		}
	}

	public enum NSHttpCookieAcceptPolicy : ulong
	{
		Always,
		Never,
		OnlyFromMainDocumentDomain,
	}

	public class NSHttpCookieStorage : NSObject
	{
		readonly List<NSHttpCookie> cookies = new List<NSHttpCookie> ();

		public static NSHttpCookieStorage SharedStorage { get; } = new NSHttpCookieStorage ();

		public virtual NSHttpCookieAcceptPolicy AcceptPolicy { get; set; }

		public virtual NSHttpCookie [] Cookies {
			get {
				lock (cookies)
					return cookies.ToArray ();
			}
		}

		public virtual void SetCookie (NSHttpCookie cookie)
		{
			if (AcceptPolicy == NSHttpCookieAcceptPolicy.Never)
				return;
			lock (cookies) {
				cookies.RemoveAll (c => c.Name == cookie.Name && c.Domain == cookie.Domain && c.Path == cookie.Path);
				cookies.Add (cookie);
			}
		}

		public virtual void DeleteCookie (NSHttpCookie cookie)
		{
			lock (cookies)
				cookies.Remove (cookie);
		}

		public virtual NSHttpCookie [] CookiesForUrl (NSUrl url)
		{
			lock (cookies)
				return cookies.Where (c => c.Matches (url)).ToArray ();
		}
	}

	public class NSAppleScript : NSObject
	{
		public static readonly NSString ErrorMessage = new NSString ("NSAppleScriptErrorMessage");
		public static readonly NSString ErrorNumber = new NSString ("NSAppleScriptErrorNumber");
		public static readonly NSString ErrorBriefMessage = new NSString ("NSAppleScriptErrorBriefMessage");

		public NSAppleScript (string source) { Source = source; }

		public NSAppleScript (NSUrl url, out NSDictionary errorInfo)
		{
			errorInfo = null;
			Source = url?.IsFileUrl == true && File.Exists (url.Path) ? File.ReadAllText (url.Path) : null;
		}

		public virtual string Source { get; }

		public virtual bool Compiled { get; private set; }

		/// <summary>This host has no AppleScript (OSA): the script does not run and the error says so.</summary>
		public virtual NSAppleEventDescriptor ExecuteAndReturnError (out NSDictionary errorInfo)
		{
			errorInfo = Unavailable ();
			return null;
		}

		static NSDictionary Unavailable ()
		{
			var d = new NSMutableDictionary ();
			d [ErrorMessage] = new NSString ("AppleScript is not available on this system.");
			d [ErrorBriefMessage] = new NSString ("AppleScript is not available.");
			d [ErrorNumber] = NSNumber.FromInt32 (-1750);
			return d;
		}
	}

	public class NSAppleEventDescriptor : NSObject
	{
		readonly List<NSAppleEventDescriptor> items = new List<NSAppleEventDescriptor> ();
		readonly Dictionary<uint, NSAppleEventDescriptor> parameters = new Dictionary<uint, NSAppleEventDescriptor> ();

		public NSAppleEventDescriptor () { }

		NSAppleEventDescriptor (string s) { StringValue = s; }

		public virtual string StringValue { get; }

		public virtual int Int32Value => int.TryParse (StringValue, out var i) ? i : 0;

		public virtual bool BooleanValue => StringValue == "true" || Int32Value != 0;

		public NSAppleEventDescriptor ParamDescriptorForKeyword (uint keyword) => parameters.TryGetValue (keyword, out var d) ? d : null;

		public NSAppleEventDescriptor DescriptorForKeyword (uint keyword) => ParamDescriptorForKeyword (keyword);

		public override string Description => StringValue ?? "<NSAppleEventDescriptor>";
	}

	public enum AEEventClass : uint
	{
		Mouse = 1836021107,
		Keyboard = 1801812322,
		TextInput = 1952807028,
		Application = 1634758764,
		RemoteAppleEvent = 1701867619,
		Menu = 1835363957,
		Window = 2003398244,
		Control = 1668183148,
		Command = 1668113523,
		Tablet = 1952607348,
		Volume = 1987013664,
		Appearance = 1634758765,
		Service = 1936028278,
		Toolbar = 1952604530,
		ToolbarItem = 1952606580,
		Accessibility = 1633903461,
		HIObject = 1751740258,
		AppleEvent = 1634039412,
		Internet = 1196773964,
	}

	public enum AEEventID : uint
	{
		OpenApplication = 1868656752,
		ReopenApplication = 1918988400,
		OpenDocuments = 1868853091,
		PrintDocuments = 188563030,
		OpenContents = 1868787566,
		QuitApplication = 1903520116,
		Quit = 1903520116,
		ShowPreferences = 1886545254,
		ApplicationDied = 1868721252,
		GetUrl = 1196773964,
	}

	public class NSAppleEventManager : NSObject
	{
		readonly Dictionary<(AEEventClass, AEEventID), (NSObject, Selector)> handlers = new Dictionary<(AEEventClass, AEEventID), (NSObject, Selector)> ();

		public static NSAppleEventManager SharedAppleEventManager { get; } = new NSAppleEventManager ();

		public void SetEventHandler (NSObject handler, Selector handleEventSelector, AEEventClass eventClass, AEEventID eventID)
		{
			lock (handlers)
				handlers [(eventClass, eventID)] = (handler, handleEventSelector);
		}
	}

	public class NSUserNotification : NSObject
	{
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public string InformativeText { get; set; }
		public NSDictionary UserInfo { get; set; }
		public NSDate ActualDeliveryDate { get; internal set; }
		public bool Presented { get; internal set; }
		public string Identifier { get; set; }
		public NSUserNotificationActivationType ActivationType { get; internal set; }
	}

	public enum NSUserNotificationActivationType : long
	{
		None = 0,
		ContentsClicked = 1,
		ActionButtonClicked = 2,
		Replied = 3,
		AdditionalActionClicked = 4,
	}

	public class UNCDidActivateNotificationEventArgs : EventArgs
	{
		public UNCDidActivateNotificationEventArgs (NSUserNotification notification) { Notification = notification; }

		public NSUserNotification Notification { get; }
	}

	public class UNCDidDeliverNotificationEventArgs : EventArgs
	{
		public UNCDidDeliverNotificationEventArgs (NSUserNotification notification) { Notification = notification; }

		public NSUserNotification Notification { get; }
	}

	public delegate bool UNCShouldPresentNotification (NSUserNotificationCenter center, NSUserNotification notification);

	/// <summary>Delivered notifications are kept in the list; nothing is shown on this host.</summary>
	public class NSUserNotificationCenter : NSObject
	{
		readonly List<NSUserNotification> delivered = new List<NSUserNotification> ();

		public static NSUserNotificationCenter DefaultUserNotificationCenter { get; } = new NSUserNotificationCenter ();

		public event EventHandler<UNCDidActivateNotificationEventArgs> DidActivateNotification;

		public event EventHandler<UNCDidDeliverNotificationEventArgs> DidDeliverNotification;

		public UNCShouldPresentNotification ShouldPresentNotification { get; set; }

		public virtual void DeliverNotification (NSUserNotification notification)
		{
			notification.ActualDeliveryDate = NSDate.Now;
			notification.Presented = ShouldPresentNotification?.Invoke (this, notification) ?? false;
			lock (delivered)
				delivered.Add (notification);
			DidDeliverNotification?.Invoke (this, new UNCDidDeliverNotificationEventArgs (notification));
		}

		/// <summary>Acts as the user who clicks a delivered notification.</summary>
		internal void Activate (NSUserNotification notification, NSUserNotificationActivationType type)
		{
			notification.ActivationType = type;
			DidActivateNotification?.Invoke (this, new UNCDidActivateNotificationEventArgs (notification));
		}
	}

	/// <summary>Distributed objects between processes (by name) are a macOS service: here a service is reachable in this process only.</summary>
	public class NSConnection : NSObject
	{
		static readonly Dictionary<string, NSConnection> services = new Dictionary<string, NSConnection> ();

		public static NSString ConnectionDidDieNotification { get; } = new NSString ("NSConnectionDidDieNotification");

		public static NSConnection CreateService (string name, NSObject root)
		{
			var c = new NSConnection { RootObject = root, Name = name };
			lock (services) {
				if (services.ContainsKey (name))
					return null;
				services [name] = c;
			}
			return c;
		}

		public static TProxy GetRootProxy<TProxy> (string name, string hostName) where TProxy : NSObject
		{
			lock (services) {
				if (services.TryGetValue (name, out var c) && c.RootObject is TProxy p)
					return p;
			}
			throw new ObjCException (new NSException ("NSInvalidReceivePortException", "No connection registered under the name " + name, null));
		}

		public static NSObject GetRootProxy (string name, string hostName) => GetRootProxy<NSObject> (name, hostName);

		public string Name { get; private set; }

		public NSObject RootObject { get; set; }

		public double ReplyTimeout { get; set; }

		public double RequestTimeout { get; set; }

		public bool IsValid { get; private set; } = true;

		public void RunInNewThread () { }

		public void Invalidate ()
		{
			if (!IsValid)
				return;
			IsValid = false;
			lock (services)
				if (Name != null && services.TryGetValue (Name, out var c) && c == this)
					services.Remove (Name);
			NSNotificationCenter.DefaultCenter.PostNotification (new NSNotification (ConnectionDidDieNotification, this, null));
		}
	}
}
