/*
 * Builds HTML export output by forwarding export, style and row-writing calls to
 * HtmlExportManager, with two pieces of logic of its own: formatting nullable dates and wrapping a
 * prepared section in an item block. The Write methods append into a StringBuilder the caller owns
 * instead of returning text, so a caller assembles a page by passing the same builder through a
 * sequence of calls.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class HtmlExportService : IHtmlExportService
    {
        #region Constructors
        #endregion
        #region Properties

        public string ServiceName => "HtmlExport";

        #endregion
        #region Methods

        public string Export(List<Connection> connections, string title, HtmlExportParameters parameters) => HtmlExportManager.Export(connections, title, parameters);
        public string GetDefaultHtmlStyle(Core.Graphics.IImage largeImage, string htmlStyleName, HtmlExportMode mode, HtmlExportAppearance appearance) => HtmlExportManager.GetDefaultHtmlStyle(largeImage, htmlStyleName, mode, appearance);
        public string GetDivLabelValueMemo(string className, string labelValue, string value) => HtmlExportManager.GetDivLabelValueMemo(className, labelValue, value);
        public string GetImageStyleName(Connection connection, string defaultStyleName) => HtmlExportManager.GetImageStyleName(connection, defaultStyleName);
        public string GetLabelValueRow(string className, string labelValue, string value, bool htmlEncode = true) => HtmlExportManager.GetLabelValueRow(className, labelValue, value, htmlEncode);
        public string GetProtectedBlock(string data, HtmlExportParameters parameters) => HtmlExportManager.GetProtectedBlock(data, parameters);
        public string GetValueColumn(string className, string value) => HtmlExportManager.GetValueColumn(className, value);
        /// <summary>
        /// A null date yields an empty string; otherwise the value is formatted with the pattern
        /// FormatManager.GetDateFormat returns on this call, so a change to that format shows up in
        /// later exports.
        /// </summary>
        public string ToDateString(DateTime? dateTime) => dateTime == null ? string.Empty : ((DateTime)dateTime).ToString(FormatManager.GetDateFormat());
        public void WriteItemContent(StringBuilder section, string htmlStyleName, string imageStyleName, StringBuilder div)
        {
            // An absent or empty section writes nothing at all, so no empty item block with its
            // start and end markup is emitted.
            if (section == null || string.IsNullOrEmpty(section.ToString())) { return; }
            // Start and end both pass table as true, so the section is framed by the table form of
            // the item markup.
            WriteItemContentStart(htmlStyleName, imageStyleName, true, div);
            var temp = div.Append(section);
            WriteItemContentEnd(true, div);
        }
        public void WriteItemContentEnd(bool table, StringBuilder div) => HtmlExportManager.WriteItemContentEnd(table, div);
        public void WriteItemContentStart(string htmlStyleName, string imageStyleName, bool table, StringBuilder div, bool addLeftBorder = false) =>
            HtmlExportManager.WriteItemContentStart(htmlStyleName, imageStyleName, table, div, addLeftBorder);
        public void WriteLabelRow(string className, string label, string value, StringBuilder body, bool htmlEncode = true) => HtmlExportManager.WriteLabelRow(className, label, value, body, htmlEncode);
        public void WriteLabelRowWithReturns(string className, string labelValue, string value, StringBuilder div) => HtmlExportManager.WriteLabelRowWithReturns(className, labelValue, value, div);

        #endregion
    }
}
