/*
 * Holds a fixed registry of report descriptors, exposes them whole or filtered to the customizable
 * ones, and looks them up by report ID. CSS overrides come from the report options: the matching
 * entry's file name is variable-expanded and the file is read as text. Support for reports depends
 * only on the enterprise edition check.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using static Daldevel.RemoteDesktopManager.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ReportManager
    {
        /// <summary>
        /// Filled once by the static constructor; this order is the order that Reports returns.
        /// </summary>
        private static readonly List<ReportDescriptor> Reports_ = new List<ReportDescriptor>();

        static ReportManager()
        {
            Reports_.Add(new CredentialEntryUsageReportDescriptor());
            Reports_.Add(new VPNEntryUsageReportDescriptor());
            Reports_.Add(new ConnectionReportDescriptor());
        }

        public static ReportDescriptor[] CustomizableReports
        {
            // Filters on IsCustomizable at each read and returns a new array.
            get { return Reports_.Where(report => report.IsCustomizable).ToArray(); }
        }

        /// <summary>
        /// Returns true if the current Edition support reports.
        /// </summary>
        public static bool IsSupported
        {
            get { return RegistrationManager.IsEnterpriseEdition; }
        }

        public static ReportDescriptor[] Reports
        {
            get { return Reports_.ToArray(); }
        }

        /// <summary>
        /// Gets the report's overloaded css 
        /// </summary>
        public static string GetOptionReportCSS(Guid reportID)
        {
            if (reportID == Guid.Empty)
                return string.Empty;

            string cssFileName = null;
            // The first option entry with this ID wins; its CSS file name may contain variables,
            // which are expanded before the file is checked.
            foreach (var report in OptionManager.Options.ReportsArray)
            {
                if (report.ReportID == reportID)
                {
                    cssFileName = VariableManager.ExpandVariables(report.CssFilename);
                    break;
                }
            }

            // No entry, an empty name or a missing file all yield an empty string rather than an
            // error.
            if (string.IsNullOrEmpty(cssFileName) || !System.IO.File.Exists(cssFileName))
                return string.Empty;

            return System.IO.File.ReadAllText(cssFileName);
        }

        /// <summary>
        /// Gets a report description.
        /// </summary>
        public static ReportDescriptor GetReportDescriptor(Guid reportID)
        {
            // A linear scan in registration order; null when no registered descriptor has the ID.
            foreach (ReportDescriptor reportDescriptor in Reports_)
            {
                if (reportDescriptor.ReportID == reportID)
                    return reportDescriptor;
            }

            return null;
        }

        /// <summary>
        /// Show the select report form and execute the selected report.
        /// </summary>
        public static void SelectReport()
        {
            ReportDescriptor report = UIService.ShowSelectReport();
            // A null result from the selection form runs nothing.
            if (report != null)
                report.Execute();
        }
    }
}
