// NativeHelper: the system queries of the native helper library (serial ports, the server of a mounted volume),
// answered from the system's device and mount tables.
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using Foundation;

namespace Daldevel.NativeHelper {
	public static class NativeHelper {
		/// <summary>The serial ports: device name to device path.</summary>
		public static NSDictionary SerialPorts {
			get {
				var paths = SerialPort.GetPortNames ().Where (p => !string.IsNullOrEmpty (p)).Distinct ().ToArray ();
				var names = paths.Select (p => (object) Path.GetFileName (p)).ToArray ();
				return NSDictionary.FromObjectsAndKeys (paths.Cast<object> ().ToArray (), names);
			}
		}

		/// <summary>The host serving the network volume that holds the path; null for a local path.</summary>
		public static string GetServerHostFromMountedVolume (string path)
		{
			if (string.IsNullOrEmpty (path))
				return null;
			if (!File.Exists ("/proc/mounts")) {
				var url = NSUrl.FromFilename (path);
				NSObject value;
				if (url != null && url.TryGetResource (new NSString ("NSURLVolumeURLForRemountingKey"), out value)) {
					var remoteHost = (value as NSUrl)?.Host;
					return string.IsNullOrEmpty (remoteHost) ? null : remoteHost;
				}
				return null;
			}

			string fullPath = Path.GetFullPath (path);
			string source = null;
			int best = -1;
			foreach (var line in File.ReadAllLines ("/proc/mounts")) {
				var parts = line.Split (' ');
				if (parts.Length < 2)
					continue;
				string mountPoint = parts [1].Replace ("\\040", " ");
				bool under = fullPath == mountPoint || fullPath.StartsWith (mountPoint.TrimEnd ('/') + "/", StringComparison.Ordinal);
				if (under && mountPoint.Length > best) {
					best = mountPoint.Length;
					source = parts [0];
				}
			}

			if (source == null)
				return null;
			if (source.StartsWith ("//", StringComparison.Ordinal)) {
				var host = source.Substring (2);
				int slash = host.IndexOf ('/');
				return slash >= 0 ? host.Substring (0, slash) : host;
			}
			int colon = source.IndexOf (':');
			if (colon > 0 && !source.StartsWith ("/", StringComparison.Ordinal))
				return source.Substring (0, colon);
			return null;
		}
	}
}
