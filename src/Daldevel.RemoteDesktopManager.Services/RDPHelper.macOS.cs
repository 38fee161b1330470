/*
 * Turns numeric RDP connection error codes into enum values and display text. Codes that fit in an
 * int are cut to their low 16 bits and matched against ConnectError. Larger values are matched
 * whole against the MSConnectError status codes. GetErrorInfo combines either lookup with a
 * fallback name and the code in hexadecimal.
 */
using System;
using Daldevel.RemoteDesktopManager.Managers;
namespace Daldevel.RemoteDesktopManager.Services
{
    public static class RDPHelper
    {
        /// <summary>
        /// Several names share a value, so Enum.ToString on such a value can return any one of
        /// them; for example, 0x000B has three names.
        /// </summary>
        public enum ConnectError
        {
                ERRCONNECT_PRE_CONNECT_FAILED				= 0x0001,
				ERRCONNECT_CONNECT_UNDEFINED				= 0x0002,
				ERRCONNECT_POST_CONNECT_FAILED				= 0x0003,
				ERRCONNECT_DNS_ERROR					= 0x0004,
				ERRCONNECT_DNS_NAME_NOT_FOUND				= 0x0005,
				ERRCONNECT_CONNECT_FAILED				= 0x0006,
				ERRCONNECT_MCS_CONNECT_INITIAL_ERROR	= 0x0007,
				ERRCONNECT_TLS_CONNECT_FAILED				= 0x0008,
				ERRCONNECT_AUTHENTICATION_FAILED			= 0x0009,
				ERRCONNECT_INSUFFICIENT_PRIVILEGES			= 0x000A,
				ERRCONNECT_CONNECT_CANCELLED				= 0x000B,
				ERRCONNECT_SECURITY_NEGO_CONNECT_FAILED		= 0x000C,
				ERRCONNECT_CONNECT_TRANSPORT_FAILED			= 0x000D,
				ERRCONNECT_PASSWORD_EXPIRED				= 0x000E,
				ERRCONNECT_PASSWORD_CERTAINLY_EXPIRED		= 0x000F,
				ERRCONNECT_CLIENT_REVOKED				= 0x0010,
				ERRCONNECT_KDC_UNREACHABLE				= 0x0011,
				ERRCONNECT_ACCOUNT_DISABLED				= 0x0012,
				ERRCONNECT_PASSWORD_MUST_CHANGE			= 0x0013,
				ERRCONNECT_LOGON_FAILURE					= 0x0014,
				ERRCONNECT_WRONG_PASSWORD				= 0x0015,
				ERRCONNECT_ACCESS_DENIED					= 0x0016,
				ERRCONNECT_ACCOUNT_RESTRICTION			= 0x0017,
				ERRCONNECT_ACCOUNT_LOCKED_OUT			= 0x0018,
				ERRCONNECT_ACCOUNT_EXPIRED				= 0x0019,
				ERRCONNECT_LOGON_TYPE_NOT_GRANTED		= 0x001A,
				ERRCONNECT_NO_OR_MISSING_CREDENTIALS		= 0x001B,
				// the names the session views use
				Canceled = ERRCONNECT_CONNECT_CANCELLED,
				USER_CANCELLED = ERRCONNECT_CONNECT_CANCELLED,
				SSL_CERT_NOT_TRUSTED = ERRCONNECT_TLS_CONNECT_FAILED
        }
        
        public enum MSConnectError : long
        {
            STATUS_NO_LOGON_SERVERS = 0xC000005EL,
            STATUS_ACCESS_DENIED = 0xC0000022L,
            STATUS_NO_SUCH_USER = 0xC0000064L,
            STATUS_NO_TRUST_LSA_SECRET = 0xC000018AL,
            STATUS_LOGON_FAILURE = 0xC000006DL,
            STATUS_INSUFFICIENT_RESOURCES = 0xC000009AL,
            RPC_NT_CALL_CANCELLED = 0xC0020050L,
            STATUS_NO_MEMORY = 0xC0000017L,
            STATUS_ACCOUNT_RESTRICTION = 0xC000006EL,
            STATUS_PASSWORD_RESTRICTION = 0xC000006CL,
            STATUS_INVALID_WORKSTATION = 0xC0000070L,
            STATUS_WRONG_PASSWORD = 0xC000006AL,
            STATUS_ACCOUNT_EXPIRED = 0xC0000193L,
            STATUS_NETLOGON_NOT_STARTED = 0xC0000192L,
            STATUS_PASSWORD_EXPIRED = 0xC0000071L,
            STATUS_INVALID_LOGON_HOURS = 0xC000006FL,
            STATUS_ACCOUNT_LOCKED_OUT = 0xC0000234L,
            STATUS_ACCOUNT_DISABLED = 0xC0000072L,
            STATUS_INVALID_SERVER_STATE = 0xC00000DCL,
            STATUS_PASSWORD_MUST_CHANGE = 0xC0000224,
        }

        /// <summary>
        /// Values above int.MaxValue become (ConnectError)int.MaxValue, which matches no named
        /// member. All other values are cast to int and masked by the int overload.
        /// </summary>
        public static ConnectError GetConnectError(long code)
        {
            if (code > int.MaxValue)
                return (ConnectError)int.MaxValue;
            return GetConnectError((int)code);
        }

        public static ConnectError GetConnectError(int code)
        {
            return (ConnectError)GetErrorCode(code);
        }


        public static string GetErrorInfo(long code)
        {
            string name = Properties.MsgResources.UnknownError;

            // For example, 0x00020009 fits in an int and masks to 9, so the result is
            // "ERRCONNECT_AUTHENTICATION_FAILED (9)". A code of -1 masks to 0xFFFF, which is
            // undefined, so the unknown-error text is followed by (FFFF).
            if (code <= int.MaxValue)
            {
                var temp = GetErrorCode((int)code);

                // Because code is overwritten here, the hex value printed is the masked value, not
                // the original input.
                code = temp;
                if (Enum.IsDefined(typeof(ConnectError), temp))
                {
                    name = ((ConnectError)temp).ToString();
                }
            }
            else
            {
                // For example, 0xC000006D is larger than int.MaxValue and yields
                // "STATUS_LOGON_FAILURE (C000006D)".
                if (Enum.IsDefined(typeof(MSConnectError), code))
                {
                    name = ((MSConnectError)code).ToString();
                }
            }

            return string.Format("{0} ({1})", name, code.ToString("X"));
            
        }

        /// <summary>
        /// Keeps only the low 16 bits, the range the ConnectError values occupy; 0x0001000E becomes
        /// 0x000E.
        /// </summary>
        private static int GetErrorCode(int code)
        {
            return code & 0xFFFF;
        }
    }
}
