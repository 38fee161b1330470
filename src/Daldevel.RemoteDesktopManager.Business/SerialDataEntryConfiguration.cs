/*
 * Holds a software serial with its registration name, product and version, and converts it to and
 * from XML. Setting Serial normalises its line breaks to the platform newline, and FirstSerial
 * exposes only its first line. ToXml uses one lazily created XmlSerializer shared by all
 * instances.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SerialDataEntryConfiguration
    {
        private string _serial;
        private static XmlSerializer _serializer;
        private string _registrationName;
        private string _software;
        private string _version;

        /// <summary>
        /// Every text field starts as empty, which matches the DefaultValue("") attributes, so
        /// XmlSerializer omits empty fields on write and they stay empty on read.
        /// </summary>
        public SerialDataEntryConfiguration()
        {
            this.Serial = string.Empty;
            this.RegistrationName = string.Empty;
            this.Software = string.Empty;
            this.Version = string.Empty;
        }

        public string RegistrationName
        {
            get
            {
                return this._registrationName;
            }
            set
            {
                this._registrationName = value;
            }
        }

        public string FirstSerial
        {
            get
            {
                return StringUtils.FirstLine(this.Serial);
            }
        }

        [DefaultValue("")]
        public string Serial
        {
            get
            {
                return this._serial;
            }
            set
            {
                // Every assignment, including the one in the constructor, passes through
                // FormatSerial.
                this._serial = SerialDataEntryConfiguration.FormatSerial(value);
            }
        }

        [DefaultValue("")]
        public string Software
        {
            get
            {
                return this._software;
            }
            set
            {
                this._software = value;
            }
        }

        [DefaultValue("")]
        public string Version
        {
            get
            {
                return this._version;
            }
            set
            {
                this._version = value;
            }
        }

        public static SerialDataEntryConfiguration FromXml(string parameters)
        {
            return SerializationUtils.LoadObjectFromString<SerialDataEntryConfiguration>(parameters, true);
        }

        public string ToXml()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                SerialDataEntryConfiguration.Serializer.Serialize(memoryStream, this);
                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Values that already contain Environment.NewLine, or that contain no \r or \n at all, are
        /// returned unchanged. Otherwise every break becomes \r and then Environment.NewLine. On
        /// Windows, "A\nB" becomes "A\rB" and then "A\r\nB"; where NewLine is "\n", "A\rB" becomes
        /// "A\nB".
        /// </summary>
        private static string FormatSerial(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            if (value.Contains(Environment.NewLine))
                return value;
            if (value.IndexOf("\n") < 0 && value.IndexOf("\r") < 0)
                return value;
            return value.Replace(Environment.NewLine, "\r").Replace("\n", "\r").Replace("\r", Environment.NewLine);
        }

        /// <summary>
        /// Created on first use and then reused, since building an XmlSerializer for a type is
        /// costly.
        /// </summary>
        private static XmlSerializer Serializer
        {
            get
            {
                if (SerialDataEntryConfiguration._serializer == null)
                    SerialDataEntryConfiguration._serializer = new XmlSerializer(typeof(SerialDataEntryConfiguration));
                return SerialDataEntryConfiguration._serializer;
            }
        }
    }
}
