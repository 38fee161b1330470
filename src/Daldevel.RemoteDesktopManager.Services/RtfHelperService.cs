/*
 * Converts RTF text to plain text by handing the string to RtfHelper.ToText; beyond that it only
 * supplies its service name.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class RtfHelperService : IRtfHelperService
    {
        #region Constructors
        #endregion
        #region Properties

        public string ServiceName => "RtfHelper"; 

        #endregion
        #region Methods

        public string ToText(string rtf) => RtfHelper.ToText(rtf);

        #endregion
    }
}
