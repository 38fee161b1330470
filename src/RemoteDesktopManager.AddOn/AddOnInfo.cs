/*
 * Holds the catalogue record for one add-on and makes it bindable. Each settable, persisted
 * property stores its field and then raises PropertyChanged with its own name through
 * NotifyPropertyChanged, so a bound view refreshes one field at a time. Properties marked
 * XmlIgnore (installed version, owner, status and the decoded images) exist only at runtime. The
 * other settable properties go through XML serialization. The two images are kept as raw bytes and
 * decoded lazily through GetImage on first read, then cached. Read-only properties such as
 * LastVersionDateStr and TrackPageView derive display strings from stored fields.
 */
using System;
using Core.Graphics;
using System.Xml.Serialization;
using System.ComponentModel;
using System.IO;

namespace RemoteDesktopManager.AddOn
{
    public class AddOnInfo : INotifyPropertyChanged
    {

        /// <summary>
        /// The starting values mirror the DefaultValue attributes below: empty strings, AutoInstall
        /// true, IsEnterpriseOnly false and LanguageID "EN". XmlSerializer omits a property whose
        /// value equals its DefaultValue, and reading that XML back leaves the constructor's value
        /// in place, so the two must stay equal. For example, if LanguageID started as "FR" while
        /// the attribute still said "EN", an add-on saved with "EN" would reload as "FR". Fields
        /// are assigned directly, so construction raises no notifications.
        /// </summary>
        public AddOnInfo()
        {
            this.binairiesUrl = string.Empty;
            this.author = string.Empty;
            this.autoInstall = true;
            this.isEnterpriseOnly = false;
            this.applicationTag = string.Empty;
            this.authorEmail = string.Empty;
            this.supportUrl = string.Empty;
            this.description = string.Empty;
            this.fileName = string.Empty;
            this.lastVersion = string.Empty;
            this.lastVersionDescription = string.Empty;
            this.changeHistory = string.Empty;
            this.languageID = "EN";
            this.InstalledVersion = string.Empty;
            this.name = string.Empty;
            this.sourcesUrl = string.Empty;
            this.webSiteUrl = string.Empty;
            this.imageLargeUrl = string.Empty;
            this.imageSmallUrl = string.Empty;
        }

        /// <summary>
        /// This type is runtime state only, because the Status property that uses it is XmlIgnore.
        /// The explicit numbers keep each member's integer value fixed if members are reordered or
        /// inserted.
        /// </summary>
        public enum AddOnStatus
        {
            Unknown = 0,
            Available = 1,
            Installed = 2,
            Outdated = 3,
            Uninstalled = 4
        }

        /// <summary>
        /// Explicit values pin each member's integer, so casts to and from int stay stable when the
        /// list grows.
        /// </summary>
        public enum AddOnType
        {
            Unknown = 0,
            SessionAddOn = 1,
            VpnAddOn = 2,
            ImportAddOn = 3,
            SessionToolAddOn = 4,
            ApplicationToolAddOn = 5,
            DatasourceAddOn = 6,
            DataEntryAddOn = 7,
            CustomAddOn = 8,
            LanguageAddOn = 9
        }

        public enum AddOnVersionStatus
        {
            Default = 0,
            New = 1,
            Updated = 2
        }

        /// <summary>
        /// AddOnID has no DefaultValue attribute, so it is always written to XML, including
        /// Guid.Empty when it was never assigned.
        /// </summary>
        private Guid addOnID;
        public event PropertyChangedEventHandler PropertyChanged;

        public Guid AddOnID
        {
            get { return addOnID; }
            set
            {
                addOnID = value;
                NotifyPropertyChanged("AddOnID");
            }
        }

        private string applicationTag;

        [DefaultValue("")]
        public string ApplicationTag
        {
            get { return applicationTag; }
            set
            {
                applicationTag = value;
                NotifyPropertyChanged("ApplicationTag");
            }
        }

        private string author;

        [DefaultValue("")]
        public string Author
        {
            get { return author; }
            set
            {
                author = value;
                NotifyPropertyChanged("Author");
            }
        }

        private string authorEmail;

        [DefaultValue("")]
        public string AuthorEmail
        {
            get { return authorEmail; }
            set
            {
                authorEmail = value;
                NotifyPropertyChanged("AuthorEmail");
            }
        }

        private bool autoInstall;

        [DefaultValue(true)]
        public bool AutoInstall
        {
            get { return autoInstall; }
            set
            {
                autoInstall = value;
                NotifyPropertyChanged("AutoInstall");
            }
        }

        private string binairiesUrl;

        [DefaultValue("")]
        public string BinairiesUrl
        {
            get { return binairiesUrl; }
            set
            {
                binairiesUrl = value;
                NotifyPropertyChanged("BinairiesUrl");
            }
        }

        private string description;

        [DefaultValue("")]
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                NotifyPropertyChanged("Description");
            }
        }

        private string changeHistory;

        [DefaultValue("")]
        public string ChangeHistory
        {
            get { return changeHistory; }
            set
            {
                changeHistory = value;
                NotifyPropertyChanged("ChangeHistory");
            }
        }

        private string fileName;

        [DefaultValue("")]
        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                NotifyPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// Cache for the decoded large image. It stays null until ImageLarge is read while
        /// ImageLargeBytes holds data.
        /// </summary>
        private IImage imageLarge;

        [XmlIgnore]
        public IImage ImageLarge
        {
            // The image is decoded on first access and reused afterwards. While ImageLargeBytes is
            // null, GetImage returns null and the cache stays null, so every later read tries the
            // decode again until bytes are present.
            get
            {
                if (imageLarge == null)
                {
                    imageLarge = GetImage(this.ImageLargeBytes);
                }

                return imageLarge;
            }
        }

        private byte[] imageLargeBytes;
        public byte[] ImageLargeBytes
        {
            get { return imageLargeBytes; }
            set
            {
                // Two notifications are raised because ImageLarge is derived from these bytes.
                // Listeners bound to the image are told to re-read it, as well as the raw array.
                imageLargeBytes = value;
                NotifyPropertyChanged("ImageLargeBytes");
                NotifyPropertyChanged("ImageLarge");
            }
        }

        private string imageLargeUrl;

        [DefaultValue("")]
        public string ImageLargeUrl
        {
            get { return imageLargeUrl; }
            set
            {
                imageLargeUrl = value;
                NotifyPropertyChanged("ImageLargeUrl");
            }
        }

        private IImage imageSmall;

        [XmlIgnore]
        public IImage ImageSmall
        {
            get
            {
                // Same lazy decode as ImageLarge: a null byte array gives null and leaves the next
                // read to retry.
                if (imageSmall == null)
                {
                    imageSmall = GetImage(this.ImageSmallBytes);
                }

                return imageSmall;
            }
        }

        private byte[] imageSmallBytes;
        public byte[] ImageSmallBytes
        {
            get { return imageSmallBytes; }
            set
            {
                // The second notification tells image bindings to re-read ImageSmall, which is
                // built from these bytes.
                imageSmallBytes = value;
                NotifyPropertyChanged("ImageSmallBytes");
                NotifyPropertyChanged("ImageSmall");
            }
        }

        private string imageSmallUrl;

        [DefaultValue("")]
        public string ImageSmallUrl
        {
            get { return imageSmallUrl; }
            set
            {
                imageSmallUrl = value;
                NotifyPropertyChanged("ImageSmallUrl");
            }
        }

        /// <summary>
        /// InstalledVersion is neither persisted nor notified, unlike its neighbours; its starting
        /// value is the constructor's empty string.
        /// </summary>
        [XmlIgnore]
        public string InstalledVersion { get; set; }

        private bool isEnterpriseOnly;

        [DefaultValue(false)]
        public bool IsEnterpriseOnly
        {
            get { return isEnterpriseOnly; }
            set
            {
                isEnterpriseOnly = value;
                NotifyPropertyChanged("IsEnterpriseOnly");
            }
        }

        private string languageID;

        [DefaultValue("EN")]
        public string LanguageID
        {
            get { return languageID; }
            set
            {
                languageID = value;
                NotifyPropertyChanged("LanguageID");
            }
        }

        private string lastVersion;

        [DefaultValue("")]
        public string LastVersion
        {
            get { return lastVersion; }
            set
            {
                lastVersion = value;
                NotifyPropertyChanged("LastVersion");
            }
        }

        /// <summary>
        /// No DefaultValue attribute here, so the date is always serialized. Until it is set, it
        /// holds DateTime's default value.
        /// </summary>
        private DateTime lastVersionDate;
        public DateTime LastVersionDate
        {
            get { return lastVersionDate; }
            set
            {
                lastVersionDate = value;
                NotifyPropertyChanged("LastVersionDate");
            }
        }

        [XmlIgnore]
        public string LastVersionDateStr
        {
            get
            {
                // The date is formatted with the current culture's short date pattern, so one
                // stored date reads differently under different regional settings.
                return lastVersionDate.ToShortDateString();
            }
        }

        private string lastVersionDescription;

        [DefaultValue("")]
        public string LastVersionDescription
        {
            get { return lastVersionDescription; }
            set
            {
                lastVersionDescription = value;
                NotifyPropertyChanged("LastVersionDescription");
            }
        }

        private string name;

        [DefaultValue("")]
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                NotifyPropertyChanged("Name");
            }
        }

        private Guid ownerID;

        /// <summary>
        /// OwnerID is kept out of XML but still raises PropertyChanged, so bindings see runtime
        /// changes.
        /// </summary>
        [XmlIgnore]
        public Guid OwnerID
        {
            get { return ownerID; }
            set
            {
                ownerID = value;
                NotifyPropertyChanged("OwnerID");
            }
        }

        private string sourcesUrl;

        [DefaultValue("")]
        public string SourcesUrl
        {
            get { return sourcesUrl; }
            set
            {
                sourcesUrl = value;
                NotifyPropertyChanged("SourcesUrl");
            }
        }

        /// <summary>
        /// Status is an auto-property with no notification, so changes are not pushed to bound
        /// views.
        /// </summary>
        [XmlIgnore]
        public AddOnStatus Status { get; set; }

        public string StatusDescription
        {
            get
            { return string.Empty; }
        }

        private string supportUrl;

        [DefaultValue("")]
        public string SupportUrl
        {
            get { return supportUrl; }
            set
            {
                supportUrl = value;
                NotifyPropertyChanged("SupportUrl");
            }
        }

        /// <summary>
        /// The property is read-only, so XML serialization skips it and it is recomputed from Name
        /// on every read.
        /// </summary>
        public string TrackPageView
        {
            get
            {
                // Trims both ends, turns each single space into a hyphen and appends a slash. For
                // example, " My Add On" gives "My-Add-On/", "a  b" gives "a--b/", and the
                // constructor's empty name gives "/". Tabs and other whitespace inside the name
                // are kept as they are.
                return this.Name.Trim().Replace(" ", "-") + "/";
            }
        }

        private AddOnType type;

        public AddOnType Type
        {
            get { return type; }
            set
            {
                type = value;
                NotifyPropertyChanged("Type");
            }
        }

        public string TypeDescription
        {
            get
            { return string.Empty; }
        }

        private AddOnVersionStatus versionStatus;

        public AddOnVersionStatus VersionStatus
        {
            get { return versionStatus; }
            set
            {
                versionStatus = value;
                NotifyPropertyChanged("VersionStatus");
            }
        }

        private string webSiteUrl;

        [DefaultValue("")]
        public string WebSiteUrl
        {
            get { return webSiteUrl; }
            set
            {
                webSiteUrl = value;
                NotifyPropertyChanged("WebSiteUrl");
            }
        }


        /// <summary>
        /// Does nothing when no handler is subscribed, and the sender is always this instance. It
        /// is protected so derived classes can raise notifications for their own properties.
        /// </summary>
        protected void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Wraps the array in a MemoryStream and passes it to BitmapWrapperUtils.FromStream for
        /// decoding. Null input returns null instead of an image, which the lazy getters treat as
        /// "not yet decoded".
        /// </summary>
        private static IImage GetImage(byte[] bytes)
        {
            if (bytes != null)
            {
                return Core.Graphics.BitmapWrapperUtils.FromStream(new MemoryStream(bytes));
            }

            return null;
        }
    }
}
