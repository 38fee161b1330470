using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ProtocolHandlerManager
    {
        /// <summary>
        /// Carries the parsed query values from ExtractArguments to Process; the password is held
        /// as a SecureString rather than plain text.
        /// </summary>
        public class ProtocolHandlerResult
        {
            public ProtocolHandlerAction Action { get; set; }
            public string ConnectionID { get; set; }
            public string DataSourceID { get; set; }
            public string Department { get; set; }
            public string Domain { get; set; }
            public string Filter { get; set; }
            public string HostName { get; set; }
            public System.Security.SecureString Password { get; set; }
            public string PortText { get; set; }
            public string TabPage { get; set; }
            public string TabTitle { get; set; }
            public string TemplateID { get; set; }
            public string UserName { get; set; }
        }


        public static string ExtractDataSourceUrlOpenParameter(Uri url)
        {
            if (url == null)
                return string.Empty;

            var splitted = url.ToString().Split('&');
            splitted = splitted[0].Split('=');

            if (splitted.IsNullOrEmpty() || splitted.Length < 2)
                return string.Empty;

            return splitted[1];
        }

        /// <summary>
        /// Takes the value of the second '&amp;' segment, which is "Y" in the example above.
        /// Returns empty when there is only one segment or when that segment lacks '='.
        /// </summary>
        public static string ExtractSessionUrlOpenParameter(Uri url)
        {
            if (url == null)
                return string.Empty;

            var splitted = url.ToString().Split('&');
            if (splitted.Length < 2)
                return string.Empty;

            splitted = splitted[1].Split('=');

            if (splitted.IsNullOrEmpty() || splitted.Length < 2)
                return string.Empty;

            return splitted[1];
        }

        public static string GenerateFilterUri(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            // The value is appended exactly as given, with no URL encoding.
            return "rdmhandler://open?Filter=" + value;
        }

        public static string GenerateOpenUri(Connection connection)
        {
            if (connection == null)
                return string.Empty;

            // Templates are written with the key "id" and a fixed department instead of
            // connectionid.
            if (connection.IsTemplate)
                return "rdmhandler://open?datasourceid=" + DataSourceManager.DBID + "&id=" + connection.ID + "&department=Administration";

            return "rdmhandler://open?datasourceid=" + DataSourceManager.DBID + "&connectionid=" + connection.ID;
        }

        public static string GenerateUri(Connection connection, ProtocolHandlerAction action)
        {
            if (connection == null)
                return string.Empty;

            // Any action other than Embedded or ExternalWindow, None included, falls back to the
            // "Open" host.
            var actionString = "Open";

            switch (action)
            {
                case ProtocolHandlerAction.Embedded:
                    actionString = "Embedded";
                    break;
                case ProtocolHandlerAction.ExternalWindow:
                    actionString = "ExternalWindow";
                    break;
            }

            if (connection.IsTemplate)
                return string.Format("rdmhandler://{2}?datasourceid={0}&templateid={1}", DataSourceManager.DBID, connection.ID, actionString);

            return string.Format("rdmhandler://{2}?datasourceid={0}&connectionid={1}", DataSourceManager.DBID, connection.ID, actionString);
        }

        /// <summary>
        /// Returns null on every path; its real effect is filling AutoOpenManager. It returns early
        /// when the argument is invalid or when data source, connection, template and filter are
        /// all empty.
        /// </summary>
        public static int? Process(string argument)
        {
            var result = ExtractArguments(argument);

            if (result == null)
                return null;

            if (string.IsNullOrEmpty(result.DataSourceID) && string.IsNullOrEmpty(result.ConnectionID) && string.IsNullOrEmpty(result.TemplateID) && string.IsNullOrEmpty(result.Filter))
                return null;

            AutoOpenManager.Action = result.Action;
            AutoOpenManager.DataSourceID = result.DataSourceID.ToGuid();
            // Always a one-element array, even when the URI carried only a template or a filter.
            AutoOpenManager.ConnectionIDs = new System.Guid[] { result.ConnectionID.ToGuid() };
            AutoOpenManager.Department = result.Department;
            AutoOpenManager.HostName = result.HostName;
            AutoOpenManager.PortText = result.PortText;
            AutoOpenManager.UserName = result.UserName;
            AutoOpenManager.Domain = result.Domain;
            AutoOpenManager.Password = result.Password;
            AutoOpenManager.TabPageText = result.TabPage;
            AutoOpenManager.TabTitle = result.TabTitle;
            AutoOpenManager.TemplateID = result.TemplateID;
            AutoOpenManager.Filter = result.Filter;

            return null;
        }


        /// <summary>
        /// Upper-cases the key to match the keys that ParseArguments stores. A missing key yields
        /// an empty string, so callers never get null. Passing bDecode as false returns the raw,
        /// still URL-encoded text.
        /// </summary>
        private static string DecodeArg(Dictionary<string, string> dict, string key, bool bDecode = true)
        {
            key = key.ToUpper();

            if (!dict.ContainsKey(key))
                return string.Empty;

            if (!bDecode)
                return dict[key];

            return HtmlUtils.UrlDecode(dict[key]);
        }

        private static Dictionary<string, string> ParseArguments(string rdmProtocolArgument)
        {
            // Drops everything up to the first '?', which strips the leading '?' of Uri.Query. If
            // there is no '?', IndexOf returns -1, the start becomes 0, and the whole string is
            // parsed.
            var argsMap = rdmProtocolArgument.Substring(rdmProtocolArgument.IndexOf("?", StringComparison.Ordinal) + 1).Split(new[] { '&' });
            var kvps = new Dictionary<string, string>();
            foreach (var arg in argsMap)
            {
                var kvp = arg.Split(new[] { '=' });
                // Pieces without '=' are skipped. Keys that repeat after upper-casing, such as
                // "id=1&ID=2", make Add throw.
                if (kvp.Length > 1)
                    kvps.Add(kvp[0].ToUpper(), kvp[1]);
            }

            return kvps;
        }

        private static ProtocolHandlerResult ExtractArguments(string argument)
        {
            if (string.IsNullOrEmpty(argument))
                return null;

            // Backslashes become forward slashes before validation, so "rdmhandler:\\open?..."
            // turns into a well-formed absolute URI.
            argument = argument.Replace(@"\", @"/");

            if (!Uri.IsWellFormedUriString(argument, UriKind.Absolute))
                return null;

            var uri = new Uri(argument);
            var args = ParseArguments(uri.Query);

            var action = ProtocolHandlerAction.None;

            // The action comes from the URI host and is matched case-insensitively; any unknown
            // host leaves None, and ExtractArguments returns null.
            switch (uri.Host.ToUpperInvariant())
            {
                case "OPEN":
                    action = ProtocolHandlerAction.Open;
                    break;
                case "EXTERNALWINDOW":
                    action = ProtocolHandlerAction.ExternalWindow;
                    break;
                case "EMBEDDED":
                    action = ProtocolHandlerAction.Embedded;
                    break;
            }

            if (action == ProtocolHandlerAction.None)
                return null;

            var result = new ProtocolHandlerResult
            {
                Action = action,
                DataSourceID = DataSourceManager.FindDataSourceIDByDBID(DecodeArg(args, Business.Connection.PropertyDataSource.Name)),
                Department = DecodeArg(args, Business.Connection.PropertyDepartment.Name),
                ConnectionID = DecodeArg(args, Business.Connection.PropertyConnectionID.Name),
                TemplateID = DecodeArg(args, Business.Connection.PropertyTemplateID.Name),
                HostName = DecodeArg(args, Business.Connection.PropertyHost.Name),
                PortText = DecodeArg(args, Business.Connection.PropertyPort.Name),
                UserName = DecodeArg(args, Business.Connection.PropertyUserName.Name),
                Domain = DecodeArg(args, Business.Connection.PropertyDomain.Name),
                Password = DecodeArg(args, Business.Connection.PropertyPassword.Name).ToSecureString(),
                TabPage = DecodeArg(args, Business.Connection.PropertyTabPageText.Name),
                TabTitle = DecodeArg(args, Business.Connection.PropertyTabTitle.Name),
            };

            var tabtext = DecodeArg(args, Business.Connection.PropertyTabPageText.Name);

            // A non-empty tab page text overrides TabTitle, so the tab title key only takes effect
            // when no tab page text is given.
            if (!string.IsNullOrEmpty(tabtext))
                result.TabTitle = tabtext;

            // Reads the "FILTER" key, which matches the "Filter=" parameter written by
            // GenerateFilterUri.
            result.Filter = DecodeArg(args, nameof(AutoOpenManager.Filter), true);

            return result;
        }
    }
}
