/*
 * Creates the embedded view for RDP connections on macOS, choosing between two FreeRDP-based view
 * controllers. CreateFrame calls NewFrame, which refuses systems older than Mountain Lion and
 * fills in a missing screen size from the application options. NewFrame then resolves the engine
 * through GetRDPEngine. Any failure gives a null frame: a COMException also shows an error
 * message, while other exceptions are logged silently.
 */
using System;
using System.Runtime.InteropServices;
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(RDPConnectionTypeDescriptor), true)]
    public class EmbeddedRemoteDesktopConnector : EmbeddedConnector
    {
        /// <summary>
        /// Engine used when the connection result is missing, or when both the connection and the
        /// application options say FromApplicationOption.
        /// </summary>
        private static RDPEngineMac defaultRPDEngine = RDPEngineMac.FreeRDPFinal;


        private static RDPVersion internalRdpVersion = RDPVersion.Legacy;


        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult connectionResult)
        {

            try
            {
                return NewFrame(connectionResult, internalRdpVersion);
            }
            catch (COMException exception)
            {
                LogService.LogError(exception);
                UIService.ShowErrorMessage(MsgResources.UnableToFindMicrosoftRemoteDesktopClientActiveX);

                return null;
            }
            catch (Exception exception)
            {
                LogService.LogSilentError(exception);
                return null;
            }
        }


        /// <summary>
        /// The connection's engine wins unless it is FromApplicationOption; in that case the
        /// application option is used, and the default if that option is also
        /// FromApplicationOption. Example: FromApplicationOption at both levels gives FreeRDPFinal,
        /// while a concrete engine on the connection is returned unchanged.
        /// </summary>
        private static RDPEngineMac GetRDPEngine(RDPEngineMac engine)
        {

            if (engine == RDPEngineMac.FromApplicationOption)
            {

                if (OptionService.EngineMac == RDPEngineMac.FromApplicationOption)
                {
                    return defaultRPDEngine;
                }

                return OptionService.EngineMac;

            }

            return engine;

        }

        private static IEmbeddedView NewFrame(EmbeddedConnectionResult connectionResult, RDPVersion rdpVersion)
        {

            // An unknown OS version is treated like one older than Mountain Lion and gets the same
            // warning.
            if (SystemHelper.GetOSXVersion() == null || SystemHelper.GetOSXVersion() < SystemHelper.OSXMountainLion)
            {
                UIService.ShowWarningMessage(MsgResources.MacOSXLionDoesntSupportEmbeddedRDPConnection, MsgResources.MacOSXLionDoesntSupportEmbeddedRDPConnection_Information);
                return null;
            }

            // Only a connection with no screen size takes the application defaults, and this
            // changes the connection object itself. The custom width and height are copied only
            // when the default is the custom size.
            if (connectionResult.Connection.ScreenSize == ScreenSize.None)
            {
                connectionResult.Connection.ScreenSize = OptionManager.Options.RDPDisplaySize;
                if (OptionManager.Options.RDPDisplaySize == ScreenSize.Custome)
                {
                    connectionResult.Connection.RDP.CustomWidth = OptionManager.Options.RDPCustomWidth;
                    connectionResult.Connection.RDP.CustomHeight = OptionManager.Options.RDPCustomHeight;
                }
            }

            RDPEngineMac engine = (connectionResult == null || connectionResult.Connection == null) ? defaultRPDEngine : GetRDPEngine(connectionResult.Connection.RDP.EngineMac);

            // This relies on enum order. Engine values below FreeRDPAPI get the FreeRDP
            // controller, and FreeRDPAPI or any later value gets the API controller.
            if (engine < RDPEngineMac.FreeRDPAPI)
            {
                return new EmbeddedFreeRDPViewController(connectionResult);
            }
            return new EmbeddedFreeRDPAPIViewController(connectionResult);
        }

    }
}
