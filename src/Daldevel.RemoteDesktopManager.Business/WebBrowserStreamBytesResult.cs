/*
 * Pairs downloaded bytes with the HttpWebResponse they came from. The parameterless constructor
 * leaves both null, and the other constructor sets both through the properties.
 */
using System.Net;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class WebBrowserStreamBytesResult
    {
        private byte[] _byteArray;
        private HttpWebResponse _response;

        public WebBrowserStreamBytesResult()
        {
        }

        public WebBrowserStreamBytesResult(byte[] byteArray, HttpWebResponse httpResponse)
        {
            this.ByteArray = byteArray;
            this.HttpResponse = httpResponse;
        }

        public byte[] ByteArray
        {
            get
            {
                return this._byteArray;
            }
            set
            {
                this._byteArray = value;
            }
        }

        /// <summary>
        /// Only the reference is kept; nothing here closes or disposes the response.
        /// </summary>
        public HttpWebResponse HttpResponse
        {
            get
            {
                return this._response;
            }
            set
            {
                this._response = value;
            }
        }
    }
}
