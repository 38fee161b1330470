/*
 * Looks up session tool connection type descriptors, default visibility, quick script messages and
 * type IDs by forwarding each call to SessionToolTypeManager. Descriptors is implemented only
 * explicitly, once per interface, so it is reachable through an interface reference and not on the
 * class itself.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class SessionToolConnectionTypeService : ISessionToolTypeService
    {
        #region Constructors
        #endregion
        #region Properties

        public string ServiceName => "SessionToolConnection";
        SessionToolConnectionTypeDescriptor[] IBaseConnectionTypeService<SessionToolConnectionType, SessionToolConnectionTypeDescriptor>.Descriptors => SessionToolTypeManager.Descriptors;
        /// <summary>
        /// Returns the same array as the generic Descriptors through array covariance; storing an
        /// element of another descriptor type into it through this view throws
        /// ArrayTypeMismatchException.
        /// </summary>
        IConnectionTypeDescriptor[] IBaseConnectionTypeService.Descriptors => SessionToolTypeManager.Descriptors;

        #endregion
        #region Methods

        public SessionToolConnectionTypeDescriptor Find(SessionToolConnectionType sessionToolType, string toolSubType) => SessionToolTypeManager.Find(sessionToolType, toolSubType);
        public MacroScriptToolVisibility GetDefaultVisibility(Connection sessionToolConnection) => SessionToolTypeManager.GetDefaultVisibility(sessionToolConnection);
        public QuickScriptMessage GetQuickScriptMessage(Connection connection) => SessionToolTypeManager.GetQuickScriptMessage(connection);
        public string GetTypeID(SessionToolConnectionType connectionType, string connectionSubType) => SessionToolTypeManager.GetTypeID(connectionType, connectionSubType); 

        #endregion
    }
}
