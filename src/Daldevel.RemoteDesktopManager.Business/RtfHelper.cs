/*
 * Converts an RTF string to plain text with the Itenso RTF library. ToText parses the input into a
 * group tree through ParserTextRTF, then TextRTF interprets that tree with a text converter that
 * leaves out hidden text. A structure error during parsing returns the input unchanged, while
 * other failures are logged and give an empty string or null.
 */
using Itenso.Rtf;
using Itenso.Rtf.Converter.Text;
using Itenso.Rtf.Parser;
using Itenso.Rtf.Support;
using System;

using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public static class RtfHelper
    {
        public static string ToText(string rtf)
        {
            if (String.IsNullOrEmpty(rtf))
            {
                return String.Empty;
            }

            bool invalidRTF;
            // The out flag separates malformed RTF from other parse failures, which both come back
            // as a null root.
            IRtfGroup root = ParserTextRTF(rtf, out invalidRTF);
            if (invalidRTF)
            {
                // Malformed RTF is handed back untouched rather than dropped.
                return rtf;
            }
            return TextRTF(root);
        }

        static private string TextRTF(IRtfGroup rtfDoc)
        {
            if (rtfDoc == null)
                return String.Empty;

            try
            {
                RtfTextConvertSettings resultSettings = new RtfTextConvertSettings();
                resultSettings.IsShowHiddenText = false;
                RtfTextConverter resultConverter = new RtfTextConverter(resultSettings);

                // invoke conversion
                RtfInterpreterTool.Interpret(rtfDoc, new IRtfInterpreterListener[] { null, resultConverter, null });

                return resultConverter.PlainText;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);
            }

            // Reached only after a conversion exception, so ToText can return null.
            return null;
        }

        static private IRtfGroup ParserTextRTF(string textRTF, out bool invalidRTF)
        {
            IRtfGroup root;
            try
            {
                RtfParserListenerStructureBuilder rtfStructureBuilder = new RtfParserListenerStructureBuilder();
                RtfParser rtfParser = new RtfParser(new IRtfParserListener[] { rtfStructureBuilder });
                // Content after the first root group is ignored instead of being parsed.
                rtfParser.IgnoreContentAfterRootGroup = true;
                if (!String.IsNullOrEmpty(textRTF))
                {
                    RtfSource rtfSource = new RtfSource(textRTF);
                    rtfParser.Parse(rtfSource);
                }
                root = rtfStructureBuilder.StructureRoot;
            }
            catch (RtfStructureException)
            {
                invalidRTF = true;
                return null;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);
                // Other errors do not count as invalid RTF, so ToText passes a null root to
                // TextRTF and gets an empty string.
                invalidRTF = false;
                return null;
            }

            invalidRTF = false;
            return root;
        }
    }
}
