/*
 * Builds one self-contained HTML page that describes a list of connections, with inline CSS,
 * connection icons embedded as base64 data URLs and optional password-encrypted blocks. Export
 * first renders the body through SmartExportHtml, which sends each top-level connection to a
 * collection writer. These writers append nested div markup and record, in two shared lists, every
 * connection type descriptor that produced markup. Those lists then drive
 * ExportConnectionTypesStyle, so the body must be written before the style sheet is built. A
 * second pass over the connections and their direct children adds one image CSS rule per distinct
 * image key. Finally the head, base style, optional decryption template, media query and body are
 * joined in that order.
 */
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Drawing.Imaging;


namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Holds no state of its own: each export call passes its StringBuilders, descriptor lists and
    /// parameters down through the private writers.
    /// </summary>
    public static class HtmlExportManager
    {
        /// <summary>
        /// Returns the complete page as a string. A null parameters object is replaced with
        /// defaults, while connections must be non-null because it is enumerated directly. A null
        /// title yields an empty title element.
        /// </summary>
        public static string Export(List<Connection> connections, string title, HtmlExportParameters parameters)
        {
            if (parameters == null)
                parameters = new HtmlExportParameters();

            // html receives the final document. divContent collects the body markup. mediaQueryCss
            // collects every per-type and per-image CSS rule, which later goes inside the
            // narrow-screen media block.
            StringBuilder html = new StringBuilder();
            StringBuilder divContent = new StringBuilder();
            StringBuilder mediaQueryCss = new StringBuilder();

            // Both lists start empty and are filled only as a side effect of the writers called
            // from SmartExportHtml, each descriptor at most once.
            List<ConnectionTypeDescriptor> exportedTypes = new List<ConnectionTypeDescriptor>();
            List<DataEntryConnectionTypeDescriptor> exportedDataEntryTypes = new List<DataEntryConnectionTypeDescriptor>();

            // Has to run before ExportConnectionTypesStyle, because the descriptor lists it fills
            // are what that call turns into styles.
            SmartExportHtml(connections, exportedTypes, exportedDataEntryTypes, divContent, parameters);

            // Type styles are written into mediaQueryCss, not straight into html, so they end up
            // inside the @media block together with the image rules.
            ExportConnectionTypesStyle(exportedDataEntryTypes, mediaQueryCss, exportedTypes, parameters);

            // Used as a set: keys are image names, image hashes, sub types or browser application
            // values, and the values are always null. All of these kinds of key share one table,
            // so a key that was seen under one kind also blocks the same string under another
            // kind.
            var processedImages = new Hashtable();
            foreach (var c in connections)
            {
                // Only the first branch whose key is present and not yet recorded emits a rule, so
                // each top-level connection adds at most one rule. When a key is already recorded,
                // the test fails and the chain moves on to the next condition, so a later branch
                // can still emit a rule for the same connection.
                if (!String.IsNullOrEmpty(c.ImageName) && !processedImages.ContainsKey(c.ImageName))
                {
                    // The rule pairs the connection's large image with the class name from
                    // GetCssClassName, which is the same class that
                    // WriteGeneralConnectionDetailsSection puts on the entry's img element.
                    mediaQueryCss.AppendLine(GetDefaultHtmlStyle(GetLargeImage(c), GetCssClassName(c), parameters.Mode, parameters.Appearance));
                    processedImages.Add(c.ImageName, null);
                }
                else if (c.HasImage && !processedImages.ContainsKey(c.ImageMD5))
                {
                    mediaQueryCss.AppendLine(GetDefaultHtmlStyle(GetLargeImage(c), GetCssClassName(c), parameters.Mode, parameters.Appearance));
                    processedImages.Add(c.ImageMD5, null);
                }
                else if ((ConnectionDefinitionManager.IsContactType(c, true) ||
                    ConnectionDefinitionManager.IsCredentialType(c, true) ||
                    ConnectionDefinitionManager.IsDocumentType(c, true) ||
                    ConnectionDefinitionManager.IsGroupType(c, true) ||
                    ConnectionDefinitionManager.IsVPNType(c, true) ||
                    ConnectionDefinitionManager.IsSessionScriptToolType(c, true)) && !processedImages.ContainsKey(c.ConnectionMasterSubType))
                {
                    mediaQueryCss.AppendLine(GetDefaultHtmlStyle(GetLargeImage(c), GetCssClassName(c), parameters.Mode, parameters.Appearance));
                    processedImages.Add(c.ConnectionMasterSubType, null);
                }
                else if (c.ConnectionType == ConnectionType.WebBrowser && !processedImages.ContainsKey(c.WebBrowserApplication))
                {
                    mediaQueryCss.AppendLine(GetDefaultHtmlStyle(GetLargeImage(c), GetCssClassName(c), parameters.Mode, parameters.Appearance));
                    processedImages.Add(c.WebBrowserApplication, null);
                }
                else if (!String.IsNullOrWhiteSpace(c.ConnectionSubType) && !processedImages.ContainsKey(c.ConnectionSubType))
                {
                    mediaQueryCss.AppendLine(GetDefaultHtmlStyle(GetLargeImage(c), GetCssClassName(c), parameters.Mode, parameters.Appearance));
                    processedImages.Add(c.ConnectionSubType, null);
                }
                else if (!String.IsNullOrWhiteSpace(c.ConnectionMasterSubType) && !processedImages.ContainsKey(c.ConnectionMasterSubType))
                {
                    mediaQueryCss.AppendLine(GetDefaultHtmlStyle(GetLargeImage(c), GetCssClassName(c), parameters.Mode, parameters.Appearance));
                    processedImages.Add(c.ConnectionMasterSubType, null);
                }

                // Only direct children are scanned here, not grandchildren. Unlike the parent
                // chain, this one has no category-type branch, and it uses continue to stop after
                // the first rule emitted for a child.
                foreach (Connection subc in c.Children)
                {
                    // Connection image
                    if (!String.IsNullOrEmpty(subc.ImageName) && !processedImages.ContainsKey(subc.ImageName))
                    {
                        mediaQueryCss.AppendLine(GetDefaultHtmlStyle(GetLargeImage(subc), GetCssClassName(subc), parameters.Mode, parameters.Appearance));
                        processedImages.Add(subc.ImageName, null);
                        continue;
                    }

                    if (subc.HasImage && !processedImages.ContainsKey(subc.ImageMD5))
                    {
                        mediaQueryCss.AppendLine(GetDefaultHtmlStyle(GetLargeImage(subc), GetCssClassName(subc), parameters.Mode, parameters.Appearance));
                        processedImages.Add(subc.ImageMD5, null);
                        continue;
                    }

                    if (subc.ConnectionType == ConnectionType.WebBrowser && !processedImages.ContainsKey(subc.WebBrowserApplication))
                    {
                        mediaQueryCss.AppendLine(GetDefaultHtmlStyle(GetLargeImage(subc), GetCssClassName(subc), parameters.Mode, parameters.Appearance));
                        processedImages.Add(subc.WebBrowserApplication, null);
                        continue;
                    }

                    if (!String.IsNullOrWhiteSpace(subc.ConnectionSubType) && !processedImages.ContainsKey(subc.ConnectionSubType))
                    {
                        mediaQueryCss.AppendLine(GetDefaultHtmlStyle(GetLargeImage(subc), GetCssClassName(subc), parameters.Mode, parameters.Appearance));
                        processedImages.Add(subc.ConnectionSubType, null);
                        continue;
                    }

                    // This is the last test, so it needs no continue.
                    if (!String.IsNullOrWhiteSpace(subc.ConnectionMasterSubType) && !processedImages.ContainsKey(subc.ConnectionMasterSubType))
                    {
                        mediaQueryCss.AppendLine(GetDefaultHtmlStyle(GetLargeImage(subc), GetCssClassName(subc), parameters.Mode, parameters.Appearance));
                        processedImages.Add(subc.ConnectionMasterSubType, null);
                    }
                }
            }

            // No opening html, head or body tags are written. The document goes straight from the
            // doctype to meta, title and style, and only the closing html tag is added at the end.
            html.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");

            html.AppendLine("<meta http-equiv=\"Content-Type\" content=\"text/html;charset=UTF-8\" />");
            html.AppendLine("<meta http-equiv=\"X-Content-Type-Options\" content=\"nosniff\" />");
            // The title is HTML-encoded. The null-conditional call leaves the element empty when
            // title is null.
            html.AppendFormat("<title>{0}</title>", title?.HtmlEncode());
            html.AppendLine();

            // Everything appended from here until the closing style tag goes inside this style
            // element, including the protected-data template and the media query.
            html.AppendLine("<style type=\"text/css\">");
            html.AppendLine();

            string baseReportStyle;
            // Report mode always uses the report style and ignores Appearance. Other modes pick
            // the dark, light or default sheet, and any unlisted appearance value falls back to
            // the default.
            if (parameters.Mode == HtmlExportMode.Report)
            {
                baseReportStyle = ReportDescriptor.HtmlReportStyle;
            }
            else
            {
                switch (parameters.Appearance)
                {
                    case HtmlExportAppearance.Dark:
                        baseReportStyle = ReportDescriptor.HtmlReportDarkStyle;
                        break;
                    case HtmlExportAppearance.Light:
                        baseReportStyle = ReportDescriptor.HtmlReportLightStyle;
                        break;
                    case HtmlExportAppearance.Default:
                        baseReportStyle = ReportDescriptor.HtmlReportDefaultStyle;
                        break;
                    default:
                        baseReportStyle = ReportDescriptor.HtmlReportDefaultStyle;
                        break;
                }
            }

            // The base style is combined with a template id parsed from
            // DataStoreExtensionManager.ReportTemplateIdStaticLink. The Guid constructor throws
            // FormatException if that string is not a GUID.
            var reportStyle = ReportDescriptor.GetCssText(baseReportStyle, new Guid(DataStoreExtensionManager.ReportTemplateIdStaticLink));
            html.Append(reportStyle);
            
            html.AppendLine();            

            // The template is added only when the password text is non-empty. It is loaded from an
            // embedded manifest resource, and each JQ_ placeholder is then replaced with a
            // localized label.
            StringBuilder protectedData = new StringBuilder();
            
            if (!string.IsNullOrEmpty(parameters.Password.FromSecureString()))
            {
                protectedData.Append(ManifestManager.GetText("RemoteDesktopManager.Contents.Security.protectedDataContentReport.html"));
                protectedData.Replace("JQ_NEED_PASSWORD_LABEL", UIResources.lblPleaseEnterThePassword);
                protectedData.Replace("JQ_BAD_KEY_LABEL", UIResources.lblInvalidPassword);
                protectedData.Replace("JQ_ENTER_PASSWORD_LABEL", UIResources.lblEnterPassword);
                protectedData.Replace("JQ_CANCEL_LABEL", UIResources.butCancel);
                protectedData.Replace("JQ_OK_LABEL", UIResources.butOk);
                // Each Replace call matches a whole token, so the order of these replacements does
                // not change the result: none of these tokens appears inside another.
                protectedData.Replace("JQ_DECRYPT_ERROR_LABEL_BAD_KEY", UIResources.lblBadKey);
                protectedData.Replace("JQ_DECRYPT_ERROR_LABEL_BAD_CIPHER", UIResources.lblDecryptionErrorMaybeBadCipher);
                protectedData.Replace("JQ_DECRYPT_ERROR_LABEL_CONTINUE", UIResources.lblDecryptionErrorMaybeBadKey);
                protectedData.Replace("JQ_INVALID_KEY_SIZE_SPECIFIED", UIResources.lblInvalidKeySizeSpecified);

                // The filled template is appended at this point in the stream, after the report
                // style and before the media query.
                html.Append(protectedData);
            }            

            html.AppendLine();

            // The media block is written only when at least one rule was collected. With max-width
            // 575px, the type and image rules apply only to screens 575 pixels wide or less.
            if (mediaQueryCss.Length > 0)
            {
                html.AppendLine("@media screen and (max-width:575px){");
                html.Append(mediaQueryCss);
                html.AppendLine();
                html.AppendLine("}");        
            }            

            html.AppendLine("</style>");

            // The body markup built at the start is appended after the style element is closed.
            html.Append(divContent);

            html.AppendLine("</html>");

            return html.ToString();
        }

        /// <summary>
        /// Writes a Document entry, or any type without its own collection writer, followed by each
        /// direct child. Variables are applied to the top entry with depth 0 and to each child with
        /// depth 1. Password encryption is allowed only in View mode. Children are written with
        /// subConnectionDetails true, which adds hideLeftBorder to their state wrapper.
        /// </summary>
        private static void WriteConnectionTypeDescriptorExport(Connection connection, StringBuilder section, List<ConnectionTypeDescriptor> exportedTypes, List<DataEntryConnectionTypeDescriptor> exportedDataEntryTypes, HtmlExportParameters parameters)
        {
            var allowEncryptPassword = parameters.Mode == HtmlExportMode.View;
            Connection cx = VariableManager.ApplyVariables(false, allowEncryptPassword, connection, 0);
            WriteGeneralConnectionDetailsSection(cx, section, parameters, false);
            WriteConnectionGeneralSection(cx, section);
            WriteConnectionTypeEntry(cx, section, exportedTypes, parameters);

            foreach (Connection c in connection.Children)
            {
                Connection subc = VariableManager.ApplyVariables(false, allowEncryptPassword, c, 1);
                WriteGeneralConnectionDetailsSection(subc, section, parameters, true);
                // The writer is chosen by the original child's type, but the variable-applied copy
                // is what gets written. Data entries get their own general section and custom
                // entry output, groups get the group section, and all other types get the
                // connection section.
                switch (c.ConnectionType)
                {
                    case ConnectionType.Document:
                        WriteConnectionGeneralSection(subc, section);
                        WriteConnectionTypeEntry(subc, section, exportedTypes, parameters);
                        break;
                    case ConnectionType.DataEntry:
                        WriteDataEntryGeneralSection(subc, section);
                        WriteCustomDataEntry(subc, section, exportedDataEntryTypes, parameters);
                        break;
                    case ConnectionType.Group:
                        WriteGroupGeneralSection(subc, section);
                        WriteConnectionTypeEntry(subc, section, exportedTypes, parameters);
                        break;
                    default:
                        WriteConnectionGeneralSection(subc, section);
                        WriteConnectionTypeEntry(subc, section, exportedTypes, parameters);
                        break;
                }
                // One closing div follows each child, and one more follows the whole entry at the
                // end of the method.
                WriteConnectionSectionTail(section);
            }
            WriteConnectionSectionTail(section);
        }

        /// <summary>
        /// Writes a top-level group and its direct children. Unlike the descriptor export, the
        /// group itself is written without ApplyVariables, and its children use
        /// subConnectionDetails false.
        /// </summary>
        private static void WriteGroupCollectionExport(Connection connection, StringBuilder section, List<ConnectionTypeDescriptor> exportedTypes, List<DataEntryConnectionTypeDescriptor> exportedDataEntryTypes, HtmlExportParameters parameters)
        {
            var allowEncryptPassword = parameters.Mode == HtmlExportMode.View;
            WriteGeneralConnectionDetailsSection(connection, section, parameters, false);
            WriteGroupGeneralSection(connection, section);
            WriteConnectionTypeEntry(connection, section, exportedTypes, parameters);

            foreach (Connection c in connection.Children)
            {
                Connection subc = VariableManager.ApplyVariables(false, allowEncryptPassword, c, 1);
                WriteGeneralConnectionDetailsSection(subc, section, parameters, false);

                switch (c.ConnectionType)
                {
                    case ConnectionType.Document:
                        WriteConnectionGeneralSection(subc, section);
                        WriteConnectionTypeEntry(subc, section, exportedTypes, parameters);
                        break;
                    case ConnectionType.DataEntry:
                        WriteDataEntryGeneralSection(subc, section);
                        WriteCustomDataEntry(subc, section, exportedDataEntryTypes, parameters);
                        break;
                    case ConnectionType.Group:
                        WriteGroupGeneralSection(subc, section);
                        WriteConnectionTypeEntry(subc, section, exportedTypes, parameters);
                        break;
                    default:
                        WriteConnectionGeneralSection(subc, section);
                        WriteConnectionTypeEntry(subc, section, exportedTypes, parameters);
                        break;
                }
                WriteConnectionSectionTail(section);
            }
            WriteConnectionSectionTail(section);
        }

        /// <summary>
        /// Same child handling as the group writer, but the top entry is written with the data
        /// entry general section and its custom data entry types.
        /// </summary>
        private static void WriteDataEntryCollectionExport(Connection connection, StringBuilder section, List<ConnectionTypeDescriptor> exportedTypes, List<DataEntryConnectionTypeDescriptor> exportedDataEntryTypes, HtmlExportParameters parameters)
        {
            var allowEncryptPassword = parameters.Mode == HtmlExportMode.View;
            WriteGeneralConnectionDetailsSection(connection, section, parameters, false);
            WriteDataEntryGeneralSection(connection, section);
            WriteCustomDataEntry(connection, section, exportedDataEntryTypes, parameters);

            foreach (Connection c in connection.Children)
            {
                Connection subc = VariableManager.ApplyVariables(false, allowEncryptPassword, c, 1);
                WriteGeneralConnectionDetailsSection(subc, section, parameters, false);

                switch (c.ConnectionType)
                {
                    case ConnectionType.Document:
                        WriteConnectionGeneralSection(subc, section);
                        WriteConnectionTypeEntry(subc, section, exportedTypes, parameters);
                        break;
                    case ConnectionType.DataEntry:
                        WriteDataEntryGeneralSection(subc, section);
                        WriteCustomDataEntry(subc, section, exportedDataEntryTypes, parameters);
                        break;
                    case ConnectionType.Group:
                        WriteGroupGeneralSection(subc, section);
                        WriteConnectionTypeEntry(subc, section, exportedTypes, parameters);
                        break;
                    default:
                        WriteConnectionGeneralSection(subc, section);
                        WriteConnectionTypeEntry(subc, section, exportedTypes, parameters);
                        break;
                }
                WriteConnectionSectionTail(section);
            }
            WriteConnectionSectionTail(section);
        }

        /// <summary>
        /// Builds the general rows in a scratch builder and wraps them in a
        /// divReportEntryInformation container only when something was written. This way an entry
        /// with no folder, repository, description, expiration or tags adds no empty box.
        /// </summary>
        private static void WriteConnectionGeneralSection(Connection connection, StringBuilder section)
        {
            StringBuilder sectionBody = new StringBuilder();

            // The folder row is skipped when GroupMain equals Name. With htmlEncode true, the
            // value goes through TrimIllegalPathChars and is then encoded.
            if (connection.GroupMain != connection.Name)
            {
                WriteLabelRow("divReportRowData", UIResources.lblGroupFolder, connection.GroupMain, sectionBody, true);
            }

            if (connection.IsExternalRepository)
            {
                WriteLabelRow("divReportRowData", UIResources.lblRepository, RepositoryManager.GetRepositoryName(connection.RepositoryID.ToGuid()), sectionBody);
            }

            WriteConnectionDescription(connection, sectionBody);
            // ToDateString returns an empty string when there is no expiration, and WriteLabelRow
            // then drops the row.
            WriteLabelRow("divReportRowData", UIResources.lblExpiration, ToDateString(connection.MetaInformation.Expiration), sectionBody, true);
            WriteTags(connection, sectionBody);

            if (string.IsNullOrEmpty(sectionBody.ToString()))
                return;

            WriteItemContentStart("divReportEntryInformation", null, true, section);
            section.Append(sectionBody);            
            WriteItemContentEnd(true, section);
        }

        /// <summary>
        /// Same pattern as the connection section, limited to folder, description and tags.
        /// </summary>
        private static void WriteGroupGeneralSection(Connection connection, StringBuilder section)
        {
            StringBuilder sectionBody = new StringBuilder();

            if (connection.GroupMain != connection.Name)
            {
                WriteLabelRow("divReportRowData", UIResources.lblGroupFolder, connection.GroupMain, sectionBody, true);
            }

            WriteConnectionDescription(connection, sectionBody);
            WriteTags(connection, sectionBody);

            if (string.IsNullOrEmpty(sectionBody.ToString()))
                return;

            WriteItemContentStart("divReportEntryInformation", null, true, section);
            section.Append(sectionBody);
            WriteItemContentEnd(true, section);
        }

        /// <summary>
        /// Adds the data entry fields on top of the common rows. Employee and machine name are
        /// written only when set.
        /// </summary>
        private static void WriteDataEntryGeneralSection(Connection connection, StringBuilder section)
        {
            StringBuilder sectionBody = new StringBuilder();

            if (connection.GroupMain != connection.Name)
            {
                WriteLabelRow("divReportRowData", UIResources.lblGroupFolder, connection.GroupMain, sectionBody, true);
            }

            WriteConnectionDescription(connection, sectionBody);

            // DownloadUrl takes priority. Otherwise a non-empty Url shows UrlMain, so the value
            // tested and the value displayed are different properties. Either way it is written as
            // a link without pre.
            if (!string.IsNullOrEmpty(connection.DataEntry.DownloadUrl))
            {
                sectionBody.Append(GetLabelValueRowAdvanced("divReportRowData", UIResources.lblWebsite, connection.DataEntry.DownloadUrl, true, false));
            }
            else if (!string.IsNullOrEmpty(connection.DataEntry.Url))
            {
                sectionBody.Append(GetLabelValueRowAdvanced("divReportRowData", UIResources.lblWebsite, connection.DataEntry.UrlMain, true, false));
            }

            WriteLabelRow("divReportRowData", UIResources.lblExpiration, ToDateString(connection.MetaInformation.Expiration), sectionBody, true);
            WriteTags(connection, sectionBody);
            WriteLabelRow("divReportRowData", UIResources.lblEmployee, connection.DataEntry.Employee, sectionBody, true);
            WriteLabelRow("divReportRowData", UIResources.lblMachineName, connection.DataEntry.Host, sectionBody, true);

            if (string.IsNullOrEmpty(sectionBody.ToString()))
                return;

            WriteItemContentStart("divReportEntryInformation", null, true, section);
            section.Append(sectionBody);
            WriteItemContentEnd(true, section);
        }

        /// <summary>
        /// Collects the keywords for this single connection and renders each enabled one as an
        /// encoded tag div. The row is written with htmlEncode false so the tag markup survives. If
        /// every keyword is disabled, tags stays empty and WriteLabelRow writes nothing.
        /// </summary>
        private static void WriteTags(Connection connection, StringBuilder sectionBody)
        {
            var keywords = KeywordsManager.GetKeywords(connection.MetaInformation.Keywords, connection.ToSingleArray()).ToArray();

            if (!keywords.Any())
                return;

            var tags = new StringBuilder();

            foreach (var k in keywords)
            {
                if (k.Enabled)
                    tags.AppendFormat("<div class=\"tag\">{0}</div>", k.Value?.HtmlEncode());
            }

            WriteLabelRow("divReportRowData", UIResources.lblTags, tags.ToString(), sectionBody, false);
        }

        /// <summary>
        /// Looks up the descriptor by type and sub type. An unknown combination adds neither markup
        /// nor a style. A found descriptor is recorded once, so Export emits its CSS a single time,
        /// and it renders the connection's own HTML.
        /// </summary>
        private static void WriteConnectionTypeEntry(Connection connection, StringBuilder section, List<ConnectionTypeDescriptor> exportedTypes, HtmlExportParameters parameters)
        {
            var connectionTypeDescriptor = ConnectionTypeManager.Find(connection.ConnectionType, connection.ConnectionSubType);

            if (connectionTypeDescriptor == null)
                return;

            if (!exportedTypes.Contains(connectionTypeDescriptor))
                exportedTypes.Add(connectionTypeDescriptor);

            section.AppendLine(connectionTypeDescriptor.ExportToHtml(connection, parameters));
        }

        /// <summary>
        /// A data entry can list several connection types, and each descriptor that is found
        /// renders the whole connection. The return inside the lambda skips only the current item
        /// after logging it at info level.
        /// </summary>
        private static void WriteCustomDataEntry(Connection connection, StringBuilder section, List<DataEntryConnectionTypeDescriptor> exportedTypes, HtmlExportParameters parameters)
        {
            connection.DataEntry.ConnectionTypes
                .ForEach(c =>
                {
                    var dataEntryConnectionTypeDescriptor = DataEntryConnectionTypeManager.Find(c.DataEntryConnectionType, c.SubConnectionType);

                    if (dataEntryConnectionTypeDescriptor == null)
                    {
                        LogManager.LogInfo($"Data entry connection type {c.DataEntryConnectionType} - {c.SubConnectionType} is not define in RDM.");
                        return;
                    }

                    if (!exportedTypes.Contains(dataEntryConnectionTypeDescriptor))
                        exportedTypes.Add(dataEntryConnectionTypeDescriptor);
                    
                    section.AppendLine(dataEntryConnectionTypeDescriptor.ExportToHtml(connection, parameters));
                });
        }

        private static void WriteConnectionSectionTail(StringBuilder section)
        {
            section.AppendLine("</div>");
        }

        /// <summary>
        /// Appends two closing divs in a row.
        /// </summary>
        private static void WriteConnectionDetailsTail(StringBuilder section)
        {
            section.AppendLine("</div>");
            section.AppendLine("</div>");
        }

        /// <summary>
        /// Always opens a wrapper div and a connectionState div. A state row is added only when
        /// ShowState is set and ConnectionStateManager has a record whose ConnectionID matches. If
        /// the information list is null, the search yields null and no row is written.
        /// </summary>
        private static void WriteConnectionStateInformation(Connection connection, StringBuilder section, HtmlExportParameters parameters, bool hideLeftBorder = false)
        {
            const string labelStyle = "connectionTypeWrapper";

            // AppendFormat gets no arguments here, so it just appends the chosen literal.
            // hideLeftBorder adds that extra class to the wrapper.
            section.AppendFormat(hideLeftBorder ? @"<div class=""connectionTypeWrapper hideLeftBorder"">" : @"<div class=""connectionTypeWrapper"">");
            section.AppendLine(@"<div class=""connectionState"">");

            var info = ConnectionStateManager.ConnectionStateInformations?.FirstOrDefault(cf => cf.ConnectionID == connection.ID);

            // The style starts as bannedText. Any state not listed in the switch keeps an empty
            // label, so the row shows an empty pair of brackets in that style.
            if (parameters.ShowState && info != null)
            {
                string state = String.Empty;
                string styleName = "bannedText";
                string user = String.Empty;
                string comment = String.Empty;

                switch (info.State)
                {
                    case ConnectionStateType.CheckedOut:
                        state = UIResources.lblCheckedOut;

                        // For a checked-out entry, the check-out record supplies the user name and
                        // comment. If the record is missing, both stay empty and only the state
                        // label is shown.
                        var detail = ConnectionManager.DataSource.State.GetCheckOut(connection.ID.ToString(), true);                        

                        if(detail != null)
                        {
                            user = UserManager.GetUserNameByUserInfoID(detail.UserID);
                            comment = detail.Comment;
                        }

                        break;
                    case ConnectionStateType.EditLocked:
                        state = UIResources.lblLockedEdit;
                        styleName = "acceptableText";
                        break;
                    // An available entry closes the wrapper and returns early, so no state row is
                    // written.
                    case ConnectionStateType.Available:
                        section.AppendLine("</div><!-- connectionTypeWrapper -->");
                        return;
                }

                if (!String.IsNullOrEmpty(comment))
                {
                    // The comment is HTML-encoded and wrapped in an italic span, which goes after
                    // the user name in the title span.
                    comment = string.Format("<span style=\"font-style:italic;\">, <span class=\"title\">{0}</span>: {0}</span>", comment.HtmlEncode());
                }

                if (!String.IsNullOrEmpty(user))
                {
                    user = user.HtmlEncode();
                }

                // The user and comment were encoded above. The state label comes from the UI
                // resource strings and is inserted as is.
                section.AppendLine(@"<div class=" + labelStyle + "><span class=\"title\">" + user + comment + @"</span><span class=""" + styleName + @""">[" + state + "]</span></div>");
            }

            section.AppendLine("</div><!-- connectionTypeWrapper -->");
        }

        /// <summary>
        /// Writes at most one description row, chosen by DescriptionMode. Memo text goes inside
        /// pre. RTF is first turned into plain text by RtfHelper. A web file URL is written as a
        /// link. An empty source or any other mode writes nothing.
        /// </summary>
        private static void WriteConnectionDescription(Connection connection, StringBuilder sectionBody)
        {
            switch (connection.DescriptionMode)
            {
                case DescriptionMode.Memo:
                    if (string.IsNullOrEmpty(connection.Description))
                        return;

                    sectionBody.Append(GetLabelValueRowAdvanced("divReportRowData", UIResources.lblDescription, connection.Description, false, true));
                    break;
                case DescriptionMode.RichText:
                    if (string.IsNullOrEmpty(connection.DescriptionRtf))
                        return;

                    var text = RtfHelper.ToText(connection.DescriptionRtf);

                    sectionBody.Append(GetLabelValueRowAdvanced("divReportRowData", UIResources.lblDescription, text, false, true));
                    break;
                case DescriptionMode.WebFile:
                    if (string.IsNullOrEmpty(connection.DescriptionUrl))
                        return;

                    sectionBody.Append(GetLabelValueRowAdvanced("divReportRowData", UIResources.lblDescription, connection.DescriptionUrlFormatted, true, false));
                    break;
            }
        }

        /// <summary>
        /// Writes the header of each entry: the state block, then an img whose class comes from
        /// GetCssClassName so its picture arrives through the CSS content rule, then the encoded
        /// expanded name and type name. Each of these is wrapped in a connectionTypeWrapper div.
        /// </summary>
        private static void WriteGeneralConnectionDetailsSection(Connection connection, StringBuilder section, HtmlExportParameters parameters, bool subConnectionDetails = false)
        {
            WriteConnectionStateInformation(connection, section, parameters, subConnectionDetails);

            section.AppendFormat(@"<div class=""connectionTypeWrapper""><img class=""{0}"" /></div>", GetCssClassName(connection));
            section.AppendFormat(@"<div class=""connectionTypeWrapper""><div class=""value"">{1}</div></div>", "Name", connection.NameExpanded?.HtmlEncode());
            section.AppendFormat(@"<div class=""connectionTypeWrapper""><div class=""value"">{1}</div></div>", "Type", ConnectionTypeManager.GetTypeName(connection)?.HtmlEncode());
            // Appends the two closing divs from WriteConnectionDetailsTail after the header.
            WriteConnectionDetailsTail(section);
        }

        /// <summary>
        /// Writes nothing for a null or empty value, which is why callers can pass optional fields
        /// without checking them first.
        /// </summary>
        public static void WriteLabelRow(string className, string label, string value, StringBuilder body, bool htmlEncode = true)
        {
            if (!String.IsNullOrEmpty(value))
            {
                body.Append(GetLabelValueRow(className, label, value, htmlEncode));
            }
        }

        /// <summary>
        /// The label is inserted raw. The value is trimmed and encoded only when htmlEncode is
        /// true. Any exception during formatting is logged at debug level and returns an empty
        /// string, so a faulty row disappears instead of stopping the export.
        /// </summary>
        public static string GetLabelValueRow(string className, string labelValue, string value, bool htmlEncode = true)
        {
            try
            {
                const string labelValueRow = @"<div class=""{0}"">{1}{2}</div>";

                return string.Format(labelValueRow, className, labelValue,
                    htmlEncode ? value.TrimIllegalPathChars().HtmlEncode() : value);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);
                return string.Empty;
            }
        }

        /// <summary>
        /// The placeholders come out in the order label, open pre, open anchor, value, close
        /// anchor, close pre. For example, href true and pre false gives: the class div, then
        /// Label, then an anchor whose href is the encoded value and whose target is the class
        /// name, around the encoded value.
        /// </summary>
        public static string GetLabelValueRowAdvanced(string className, string labelValue, string value, bool href = false, bool pre = false)
        {
            const string rowAdvanced = @"<div class=""{0}"">{1}{5}{3}{2}{4}{6}</div>";

            return string.Format(rowAdvanced, className, labelValue, value.HtmlEncode(), href ? string.Format(@"<a href=""{0}"" target=""{1}"">", value.HtmlEncode(), className) : string.Empty, href ? @"</a>" : string.Empty, pre ? @"<pre>" : string.Empty, pre ? @"</pre>" : string.Empty);
        }

        /// <summary>
        /// The value is not encoded here. WriteLabelRowWithReturns encodes it before calling, and
        /// other callers must do the same.
        /// </summary>
        public static string GetLabelValueRowWithReturns(string className, string labelValue, string value)
        {
            const string labelValueRowReturn = @"<div class=""{0}""><span class=""title"">{1}</span><pre>{2}</pre></div>";

            return String.Format(labelValueRowReturn, className, labelValue, value);
        }

        /// <summary>
        /// Neither the label nor the value is encoded, so callers pass markup that is ready to use.
        /// </summary>
        public static string GetDivLabelValueMemo(string className, string labelValue, string value)
        {
            const string labelValueMemo = @"<div class=""{0}""><span class=""title"">{1}</span><div class=""memo"">{2}</div></div>";

            return String.Format(labelValueMemo, className, labelValue, value);
        }

        /// <summary>
        /// Returns an empty string for empty data or null parameters. When there is no password and
        /// unencrypted output is allowed, the data is returned unchanged and unencoded.
        /// </summary>
        public static string GetProtectedBlock(string data, HtmlExportParameters parameters)
        {
            if (string.IsNullOrEmpty(data) || parameters == null)
                return string.Empty;

            if (StringUtils.IsNullOrEmpty(parameters.Password) && parameters.AllowUnencryptedPassword)
                return data;

            // In every other case the HTML-encoded data is encrypted with the password text and
            // placed in data-encrypted. A new GUID is used as the element id for each block.
            const string protectedBlock = @"<div class=""protectedData"" id=""{0}"" data-encrypted=""{1}""></div>";

            return string.Format(protectedBlock, Guid.NewGuid().ToString(), EncryptionUtils.GibberishAesEncrypt(data.HtmlEncode(), parameters.Password.FromSecureString()));
        }

        public static string GetTitleRow(string className, string value)
        {
            const string titleRow = @"<div class=""{0}""><span class=""title"">{1}</span></div>";

            return string.Format(titleRow, className, value);
        }

        /// <summary>
        /// The value is encoded once and used both as the link target and as the visible text. A
        /// null value gives an empty href and empty text.
        /// </summary>
        public static string GetTitleRowUrl(string className, string value)
        {
            const string titleRowUrl = @"<div class=""{0}""><span class=""title"">{2}{1}{3}</span></div>";

            var encodedValue = value?.HtmlEncode();

            return string.Format(titleRowUrl, className, encodedValue, string.Format(@"<a href=""{0}"">", encodedValue), @"</a>");
        }

        public static string GetValueColumn(string className, string value)
        {
            const string valueColumn = @"<div class=""{0}"">{1}</div>";

            return string.Format(valueColumn, className, value);
        }

        /// <summary>
        /// Skips empty values. Otherwise it encodes the value and writes it inside pre, which keeps
        /// its line breaks.
        /// </summary>
        public static void WriteLabelRowWithReturns(string className, string labelValue, string value, StringBuilder div)
        {
            if (string.IsNullOrEmpty(value))
                return;

            div.Append(GetLabelValueRowWithReturns(className, labelValue, value.HtmlEncode()));
        }

        /// <summary>
        /// Returns an empty string when there is no date, so WriteLabelRow drops the row. Otherwise
        /// it formats the date with FormatManager's date format.
        /// </summary>
        public static string ToDateString(DateTime? dateTime)
        {
            if (!dateTime.HasValue)
                return String.Empty;

            return dateTime.Value.ToString(FormatManager.GetDateFormat(false));
        }

        /// <summary>
        /// Does nothing for a null or empty section. Otherwise it wraps the section in a container
        /// that includes a table wrapper.
        /// </summary>
        public static void WriteItemContent(StringBuilder section, string htmlStyleName, string imageStyleName, StringBuilder div)
        {
            if (section == null || string.IsNullOrEmpty(section.ToString()))
                    return;

            WriteItemContentStart(htmlStyleName, imageStyleName, true, div);
            div.Append(section);
            WriteItemContentEnd(true, div);
        }

        /// <summary>
        /// Opens a connectionTypeExportContainer div carrying the given style class, then writes an
        /// empty explodeConnectionType div. When table is true it also opens a table wrapper, which
        /// gets hideLeftBorder when addLeftBorder is true. A null builder is ignored.
        /// </summary>
        public static void WriteItemContentStart(string htmlStyleName, string imageStyleName, bool table, StringBuilder div, bool addLeftBorder = false)
        {
            if (div == null)
                return;

            div.AppendFormat(@"<div class=""connectionTypeExportContainer {0}"">", htmlStyleName);
            div.AppendFormat(@"<div class=""explodeConnectionType"" style=""max-height:0px;""></div>");

            if (table)
            {
                if (addLeftBorder)
                {
                    div.AppendFormat("<div class=\"connectionTypeTableWrapper hideLeftBorder\">");
                }
                else
                {
                    div.AppendFormat("<div class=\"connectionTypeTableWrapper\">");
                }
            }
        }

        /// <summary>
        /// Appends a closing div for the table wrapper when table is true, then two more closing
        /// divs. Callers pass the same table flag they gave to WriteItemContentStart.
        /// </summary>
        public static void WriteItemContentEnd(bool table, StringBuilder div)
        {
            if (div == null)
                return;

            if (table)
            {
                div.Append("</div>");
            }

            div.Append("</div>");
            div.Append("</div>");
        }

        #region Media Queries

        /// <summary>
        /// Chooses the CSS class that links an entry's img to its image rule. A custom image gives
        /// "im_" plus its MD5 value. A credential gives the type name. Otherwise the first
        /// non-empty value among image name, master sub type, and type name joined to sub type is
        /// used. For example, a WebBrowser entry with no image name, master sub type or sub type
        /// gives "WebBrowser".
        /// </summary>
        public static string GetCssClassName(Connection connection)
        {
            if (connection.HasImage)
            {
                return "im_" + connection.ImageMD5;
            }

            if (connection.ConnectionType == ConnectionType.Credential)
            {
                return connection.ConnectionType.ToString();
            }

            return new[] { connection.ImageName, connection.ConnectionMasterSubType, $"{connection.ConnectionType}{connection.ConnectionSubType}", "SectionInformation" }.FirstOrDefault(c => !String.IsNullOrEmpty(c));
        }

        /// <summary>
        /// Returns the connection's image name, or the supplied default when the connection is null
        /// or has no image name.
        /// </summary>
        public static string GetImageStyleName(Connection connection, string defaultStyleName)
        {
            if (connection == null || string.IsNullOrEmpty(connection.ImageName))
                return defaultStyleName;

            return connection.ImageName;
        }

        private static IImage GetLargeImage(Connection connection)
        {
            return ImageManager.GetLargeImage(connection);
        }

        /// <summary>
        /// Builds a CSS rule that shows the image through content with a base64 data URL. Doubled
        /// braces are literal braces in string.Format. Report mode shrinks the image to 24 by 24
        /// first. Other modes embed the image at full size.
        /// </summary>
        public static string GetDefaultHtmlStyle(IImage largeImage, string htmlStyleName, HtmlExportMode mode, HtmlExportAppearance appearance)
        {
            if (mode == HtmlExportMode.Report)
            {
                var resize = ImageUtilsService.ResizeImage(largeImage, 24, 24);

                if (resize != null)
                {
                    return string.Format(@".{0} {{ content:url(data:image;base64,{1}); }}", htmlStyleName, GetImageToBase64(resize));
                }
            }
            else
            {
                // In non-report modes a null image gives an empty string, so
                // ExportConnectionTypesStyle then adds an empty line for
                // divReportEntryInformation.
                if (largeImage != null)
                {
                    return string.Format(@".{0} {{ content:url(data:image;base64,{1}); }}", htmlStyleName, GetImageToBase64(largeImage));
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Encodes the image as PNG base64. A failure is logged at debug level and returns an empty
        /// string, which leaves the rule with an empty data URL instead of throwing.
        /// </summary>
        private static string GetImageToBase64(IImage image1)
        {
            string base64 = string.Empty;
            try
            {
                base64 = ImageUtilsService.ImageToBase64(image1, ImageFormat.Png);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);
            }

            return base64;
        }

        /// <summary>
        /// Appends one style per recorded connection type descriptor and data entry descriptor,
        /// using the export mode and appearance. It then adds the information section icon, used
        /// only in Report mode, and the phone icon, which is added in every mode.
        /// </summary>
        private static void ExportConnectionTypesStyle(List<DataEntryConnectionTypeDescriptor> dataEntryDescriptorList, StringBuilder html, List<ConnectionTypeDescriptor> connectionTypeDescriptorList, HtmlExportParameters parameters)
        {
            var mode = parameters.Mode;
            var appearance = parameters.Appearance;

            connectionTypeDescriptorList.ForEach(c => { html.AppendLine(c.GetHtmlStyle(mode, appearance)); });

            dataEntryDescriptorList.ForEach(c => { html.AppendLine(c.GetHtmlStyle(mode, appearance)); });

            // Divs
            if (mode == HtmlExportMode.Report)
            {
                html.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionInformationLarge, "divReportEntryInformation", mode, appearance));
            }
            else
            {
                html.AppendLine(GetDefaultHtmlStyle(null, "divReportEntryInformation", mode, appearance));
            }

            html.AppendLine(GetDefaultHtmlStyle(ImageResources.RibbonPhoneLarge, "divReportEntryPhone", mode, appearance));
        }

        #endregion

        /// <summary>
        /// Wraps all entries in a single relatedConnectionGroup div and sends each top-level
        /// connection to its writer. Document and unlisted types share the descriptor export. The
        /// writers go one level down to direct children only.
        /// </summary>
        private static void SmartExportHtml(IEnumerable<Connection> connections, List<ConnectionTypeDescriptor> exportedTypes, List<DataEntryConnectionTypeDescriptor> exportedDataEntryTypes, StringBuilder html, HtmlExportParameters parameters)
        {
            html.AppendLine(@"<div class=""relatedConnectionGroup"">");
            
            foreach (Connection connection in connections)
            {
                switch (connection.ConnectionType)
                {
                    case ConnectionType.Document:
                        WriteConnectionTypeDescriptorExport(connection, html, exportedTypes, exportedDataEntryTypes, parameters);
                        break;
                    case ConnectionType.DataEntry:
                        WriteDataEntryCollectionExport(connection, html, exportedTypes, exportedDataEntryTypes, parameters);
                        break;
                    case ConnectionType.Group:
                        WriteGroupCollectionExport(connection, html, exportedTypes, exportedDataEntryTypes, parameters);
                        break;
                    default:
                        WriteConnectionTypeDescriptorExport(connection, html, exportedTypes, exportedDataEntryTypes, parameters);
                        break;
                }
            }

            html.AppendLine("</div><!-- relatedConnectionGroup -->");
        }
    }
}
