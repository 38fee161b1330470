/*
 * Maps connections and their type descriptors to icons and keeps the icon caches that image-list
 * indices refer to. LoadConnectionImages clears and rebuilds three parallel backing lists (small
 * images, large images and a per-entry modifier) and a dictionary from upper-cased string ids to
 * list positions. It then pushes them into SmallImageList and LargeImageList in one pass.
 * LoadConnectionImagesAddHoc and GetAddOnImageIndex later append to the backing lists and both
 * image lists together, so positions keep matching. The GetImageIndex overloads build an id from a
 * prefix, type and subtype and resolve it through that dictionary; the GetDefault*Image,
 * GetSmallImage and GetLargeImage methods return image objects directly without the index cache,
 * while favicons and per-extension shell icons live in caches of their own.
 */
using Core.Graphics;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using AppKit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ImageManager
    {
        /// <summary>
        /// These eight indices are positions, not keys: LoadConnectionImages registers four entries
        /// first, each followed by its selected copy, giving Group 0/1, StatusConnected running
        /// 2/3, AddOn not-found 4/5 and GroupRoot 6/7. They only hold after a full reload in which
        /// all eight resource images were non-null, because AddImageToList skips null images and
        /// every later entry shifts down.
        /// </summary>
        public const int GroupImageIndex = 0;
        public const int NotFoundImageIndex = 4;
        public const int RunningImageIndex = 2;
        public const int SelectedGroupImageIndex = 1;
        public const int SelectedNotFoundImageIndex = 5;
        public const int SelectedRunningImageIndex = 3;
        public const int GroupRootImageIndex = 6;
        public const int SelectedGroupRootImageIndex = 7;

        /// <summary>
        /// Prefixes and suffixes keep ids from different type families apart in the single _images
        /// dictionary. For example, a document type and a contact type with the same enum name end
        /// up under different keys.
        /// </summary>
        private const string GroupPrefix = "Group_";
        private const string RunningSuffix = "_Running";
        private const string NotFoundSuffix = "_NotFound";
        private const string DocumentPrefix = "Doc_";
        private const string SyncPrefix = "Sync_";
        private const string ContactPrefix = "Contact_";
        private const string SessionToolPrefix = "SessionTool_";
        private const string ApplicationToolPrefix = "ApplicationTool_";
        private const string CredentialResolverPrefix = "CredentialResolver_";
        private const string DataEntryPrefix = "DataEntry_";
        private const string VPNPrefix = "VPN_";
        private const string GroupRootSuffix = "_GroupRoot";
        private const string GroupSuffix = "_Group";

        /// <summary>
        /// One entry per backing-list position, holding null for a plain image or
        /// SelectedImageModifier for a selected copy. LoadConnectionImages hands this list to
        /// AddRange, so its count must stay equal to _smallImages and _largeImages.
        /// </summary>
        private static readonly List<Func<IImage, IImage>> ImagesModifier = new List<Func<IImage, IImage>>();

        /// <summary>
        /// Maps an upper-cased id to the shared position in _smallImages, _largeImages and
        /// ImagesModifier. The value is always the count minus one at the moment of insertion, so
        /// it stays valid until cleanupImageList empties everything.
        /// </summary>
        private static readonly Dictionary<string, int> _images = new Dictionary<string, int>();
        private static readonly List<IImage> _largeImages = new List<IImage>();
        private static readonly List<IImage> _smallImages = new List<IImage>();

        private static readonly IBaseConnectionTypeService<ConnectionType, ConnectionTypeDescriptor> _connectionTypeService;
        private static readonly IBaseConnectionTypeService<DataEntryConnectionType, DataEntryConnectionTypeDescriptor> _dataEntryConnectionTypeService;
        /// <summary>
        /// Keyed by the full favicon URL string. Failed downloads store the caller's default image
        /// here, so a host is not requested again for the life of the process.
        /// </summary>
        private static readonly Dictionary<string, IImage> _faviconCache = new Dictionary<string, IImage>();
        private static readonly IBaseConnectionTypeService<GroupConnectionType, GroupConnectionTypeDescriptor> _groupTypeService;
        /// <summary>
        /// Applied by the image lists to every selected ("running") copy. It calls
        /// ImageHelper.ChangeColorControls with 1f as its only non-null setting.
        /// </summary>
        private static readonly Func<IImage, IImage> SelectedImageModifier;

        /// <summary>
        /// Static field initializers have already created the backing lists when this body runs.
        /// The three type services are resolved once here, so ServiceContainer must have them
        /// registered before ImageManager is first touched.
        /// </summary>
        static ImageManager()
        {
            _connectionTypeService = ServiceContainer.Resolve<IBaseConnectionTypeService<ConnectionType, ConnectionTypeDescriptor>>();
            _dataEntryConnectionTypeService = ServiceContainer.Resolve<IBaseConnectionTypeService<DataEntryConnectionType, DataEntryConnectionTypeDescriptor>>();
            _groupTypeService = ServiceContainer.Resolve<IBaseConnectionTypeService<GroupConnectionType, GroupConnectionTypeDescriptor>>();
            SelectedImageModifier = image => ImageHelper.ChangeColorControls(image, null, 1f, null);

            GroupSmall = ImageResources.GroupFolderSmall;
            GroupLarge = ImageResources.GroupFolderLarge;

            // All four image lists start empty; nothing can be looked up by index until
            // LoadConnectionImages or one of the incremental add paths fills them.
            LargeImageList = new ImageList();
            SmallImageList = new ImageList();
            ShellLargeImageList = new ImageList();
            ShellSmallImageList = new ImageList();
        }

        /// <summary>
        /// A three-state setting on the data source: SystemDefault defers to the data source's own
        /// default value, and any other value is true only when it is exactly True.
        /// </summary>
        public static bool AllowCustomImage
        {
            get
            {
                if (ConnectionManager.DataSource.AllowCustomImage == DefaultBoolean.SystemDefault)
                {
                    return ConnectionManager.DataSource.AllowCustomImageDefaultValue;
                }
                else return ConnectionManager.DataSource.AllowCustomImage == DefaultBoolean.True;
            }
        }

        public static IImage ApplicationLarge => ApplicationManager.Descriptor.ApplicationLarge;

        public static IImage ApplicationSmall => ApplicationManager.Descriptor.ApplicationSmall;

        public static IImage DashboardApplicationLarge => ApplicationManager.Descriptor.DashboardApplicationLarge;

        public static IImage GroupLarge { get; private set; }
        public static IImage GroupSmall { get; private set; }
        public static ImageList LargeImageList { get; private set; } = null;
        public static ImageList ShellLargeImageList { get; private set; }
        public static ImageList ShellSmallImageList { get; private set; }
        public static ImageList SmallImageList { get; private set; }

        /// <summary>
        /// Selected and unselected add-on icons are cached under separate ids. For a subtype string
        /// S and selected true, the id is the AddOn enum name followed by "_", S and the running
        /// suffix, all upper-cased. A null or empty subtype skips the lookup and returns the
        /// not-found index matching the selected flag.
        /// </summary>
        public static int GetAddOnImageIndex(string connectionSubType, bool selected)
        {
            if (string.IsNullOrEmpty(connectionSubType))
            {
                return selected ? SelectedNotFoundImageIndex : NotFoundImageIndex;
            }

            string id = ConnectionType.AddOn + "_" + connectionSubType;
            if (selected) id += RunningSuffix;
            id = id.ToUpper();

            if (_images.ContainsKey(id))
            {
                return _images[id];
            }

            // Only reached on a cache miss. The subtype must be a GUID string here, since the Guid
            // constructor throws on anything else.
            var addOnInfo = AddOnManager.GetAddOnInfo(new Guid(connectionSubType));
            if (addOnInfo == null || addOnInfo.ImageLarge == null || addOnInfo.ImageSmall == null)
            {
                return selected ? SelectedNotFoundImageIndex : NotFoundImageIndex;
            }

            IImage imageLarge;
            IImage imageSmall;

            // Selected entries get their own copies, so the add-on's image objects are not the
            // ones registered alongside the selected modifier.
            if (selected)
            {
                imageLarge = addOnInfo.ImageLarge.Copy();
                imageSmall = addOnInfo.ImageSmall.Copy();
            }
            else
            {
                imageLarge = addOnInfo.ImageLarge;
                imageSmall = addOnInfo.ImageSmall;
            }

            // The id already carries the running suffix when selected, so no separate selected
            // variant is requested. The following two Add calls mirror the new backing-list entry
            // into both image lists at the same position, which is what makes the returned index
            // usable against SmallImageList and LargeImageList.
            AddImageToList(imageSmall, imageLarge, id);
            SmallImageList.Images.Add(imageSmall, selected ? SelectedImageModifier : null);
            LargeImageList.Images.Add(imageLarge, selected ? SelectedImageModifier : null);

            return _images[id];
        }

        /// <summary>
        /// Each GetDefaultLargeImage overload follows the same shape: find a descriptor for the
        /// type and subtype, return the descriptor's image for that subtype, or fall back to a
        /// fixed resource image of the family when no descriptor matches.
        /// </summary>
        public static IImage GetDefaultLargeImage(ContactConnectionType connectionType, string connectionSubType)
        {
            var descriptor = ContactTypeManager.Find(connectionType, connectionSubType);
            if (descriptor == null) return ImageResources.ContactDefaultLarge;
            return descriptor.GetLargeImage(connectionSubType);
        }

        public static IImage GetDefaultLargeImage(DataEntryConnectionType connectionType, string connectionSubType)
        {
            var descriptor = _dataEntryConnectionTypeService.Find(connectionType, connectionSubType);

            if (descriptor == null) return ImageResources.DataEntryAccountLarge;
            return descriptor.GetLargeImage(connectionSubType);
        }

        /// <summary>
        /// Groups short-circuit to the GroupLarge image captured in the static constructor. An
        /// add-on without a registered descriptor uses the add-on's own large image, or the missing
        /// add-on resource when the add-on or its image is absent. Any other unknown type gets the
        /// ribbon template group image when it is that type, and the dashboard session image
        /// otherwise.
        /// </summary>
        public static IImage GetDefaultLargeImage(ConnectionType connectionType, string connectionSubType)
        {
            if (connectionType == ConnectionType.Group)
            {
                return GroupLarge;
            }

            var descriptor = _connectionTypeService.Find(connectionType, connectionSubType);
            if (descriptor == null && connectionType == ConnectionType.AddOn)
            {
                var addOnInfo = AddOnManager.GetAddOnInfo(new Guid(connectionSubType));
                if (addOnInfo != null && addOnInfo.ImageLarge != null)
                {
                    return addOnInfo.ImageLarge;
                }
                else
                {
                    return Resources.AddOnMissingLarge;
                }
            }

            if (descriptor == null)
            {
                if (connectionType == ConnectionType.RibbonTemplateGroup)
                {
                    return ImageResources.RibbonTemplateGroupLarge;
                }
                return ImageResources.DashboardSessionLarge;
            }

            return descriptor.GetLargeImage(connectionSubType);
        }

        public static IImage GetDefaultLargeImage(SessionToolConnectionType connectionType, string connectionSubType)
        {
            var descriptor = SessionToolTypeManager.Find(connectionType, connectionSubType);

            if (descriptor == null) return ImageResources.MacroScriptSessionToolLarge;
            return descriptor.GetLargeImage(connectionSubType);
        }

        /// <summary>
        /// Both ApplicationTool overloads throw, so GetLargeImage and GetSmallImage raise
        /// PlatformNotSupportedException for an ApplicationTool connection without a custom or
        /// embedded image. GetImageIndex uses the string cache for that type and does not throw.
        /// </summary>
        public static IImage GetDefaultLargeImage(ApplicationToolConnectionType connectionType, string connectionSubType)
        {
            throw new PlatformNotSupportedException();
        }

        /// <summary>
        /// A null entry, or one with zero or several data entry types, is shown with the plain Text
        /// type image. Only a single type selects its own descriptor, and then the descriptor's
        /// DefaultLargeImage is used rather than a per-subtype image.
        /// </summary>
        public static IImage GetDefaultLargeImage(DataEntryConnection dataEntryConnection)
        {
            if (dataEntryConnection == null || dataEntryConnection.ConnectionTypes.Count == 0)
            {
                return GetDefaultLargeImage(DataEntryConnectionType.Text, string.Empty);
            }

            if (dataEntryConnection.ConnectionTypes.Count > 1)
            {
                return GetDefaultLargeImage(DataEntryConnectionType.Text, string.Empty);
            }
            else
            {
                var descriptor = _dataEntryConnectionTypeService.Find(dataEntryConnection.ConnectionTypes[0].DataEntryConnectionType, dataEntryConnection.ConnectionTypes[0].SubConnectionType);

                if (descriptor == null) return ImageResources.DataEntryAccountLarge;
                return descriptor.DefaultLargeImage;
            }
        }

        public static IImage GetDefaultLargeImage(CredentialResolverConnectionType connectionType, string connectionSubType)
        {
            var descriptor = CredentialTypeManager.Find(connectionType, connectionSubType);

            if (descriptor == null) return ImageResources.CredentialDefaultLarge;
            return descriptor.GetLargeImage(connectionSubType);
        }

        public static IImage GetDefaultLargeImage(DocumentConnectionType connectionType, string connectionSubType)
        {
            var descriptor = DocumentTypeManager.Find(connectionType, connectionSubType);

            if (descriptor == null) return ImageResources.DocumentDefaultLarge;
            return descriptor.GetLargeImage(connectionSubType);
        }

        public static IImage GetDefaultLargeImage(GroupConnectionType connectionType, string connectionSubType)
        {
            var descriptor = _groupTypeService.Find(connectionType, connectionSubType);

            if (descriptor == null) return Resources.GroupLarge;
            return descriptor.GetLargeImage(connectionSubType);
        }

        /// <summary>
        /// VPN descriptors come from Kernel.VPNService and expose fixed LargeImage/SmallImage
        /// properties instead of per-subtype getters. An unmatched application falls back to the
        /// custom VPN image.
        /// </summary>
        public static IImage GetDefaultLargeImage(VPNApplication connectionType, string connectionSubType)
        {
            var descriptor = Kernel.VPNService.Find(connectionType, connectionSubType);
            return descriptor == null
                ? ImageResources.VPNCustomLarge
                : descriptor.LargeImage;
        }

        public static IImage GetDefaultSmallImage(VPNApplication connectionType, string connectionSubType)
        {
            var descriptor = Kernel.VPNService.Find(connectionType, connectionSubType);

            return descriptor == null
                ? ImageResources.VPNCustomSmall
                : descriptor.SmallImage;
        }

        public static IImage GetDefaultSmallImage(ContactConnectionType connectionType, string connectionSubType)
        {
            var descriptor = ContactTypeManager.Find(connectionType, connectionSubType);
            if (descriptor == null) return ImageResources.ContactDefaultSmall;
            return descriptor.GetSmallImage(connectionSubType);
        }

        public static IImage GetDefaultSmallImage(DocumentConnectionType connectionType, string connectionSubType)
        {
            var descriptor = DocumentTypeManager.Find(connectionType, connectionSubType);

            if (descriptor == null) return ImageResources.DocumentDefaultSmall;
            return descriptor.GetSmallImage(connectionSubType);
        }

        public static IImage GetDefaultSmallImage(GroupConnectionType connectionType, string connectionSubType)
        {
            var descriptor = _groupTypeService.Find(connectionType, connectionSubType);

            if (descriptor == null) return Resources.GroupSmall;
            return descriptor.GetSmallImage(connectionSubType);
        }

        public static IImage GetDefaultSmallImage(DataEntryConnectionType connectionType, string connectionSubType)
        {
            var descriptor = _dataEntryConnectionTypeService.Find(connectionType, connectionSubType);

            if (descriptor == null) return ImageResources.DataEntryAccountSmall;
            return descriptor.GetSmallImage(connectionSubType);
        }

        /// <summary>
        /// Same selection rule as the large-image version: none or several types map to Text,
        /// exactly one uses that type's descriptor. An unmatched single type returns the
        /// DataEntrySmall resource.
        /// </summary>
        public static IImage GetDefaultSmallImage(DataEntryConnection dataEntryConnection)
        {
            if (dataEntryConnection == null || dataEntryConnection.ConnectionTypes.Count == 0)
            {
                return GetDefaultSmallImage(DataEntryConnectionType.Text, string.Empty);
            }

            if (dataEntryConnection.ConnectionTypes.Count > 1)
            {
                return GetDefaultSmallImage(DataEntryConnectionType.Text, string.Empty);
            }
            else
            {
                var descriptor = _dataEntryConnectionTypeService.Find(dataEntryConnection.ConnectionTypes[0].DataEntryConnectionType, dataEntryConnection.ConnectionTypes[0].SubConnectionType);

                if (descriptor == null) return Resources.DataEntrySmall;
                return descriptor.DefaultSmallImage;
            }
        }

        /// <summary>
        /// Mirrors the large-image ConnectionType overload, with GroupSmall, the add-on's small
        /// image and the small fallback resources in place of the large ones.
        /// </summary>
        public static IImage GetDefaultSmallImage(ConnectionType connectionType, string connectionSubType)
        {
            if (connectionType == ConnectionType.Group)
            {
                return GroupSmall;
            }
            else
            {
                var descriptor = _connectionTypeService.Find(connectionType, connectionSubType);
                if (descriptor == null && connectionType == ConnectionType.AddOn)
                {
                    var addOnInfo = AddOnManager.GetAddOnInfo(new Guid(connectionSubType));
                    if (addOnInfo != null && addOnInfo.ImageSmall != null)
                    {
                        return addOnInfo.ImageSmall;
                    }
                    else
                    {
                        return Resources.AddOnMissingSmall;
                    }
                }
                else if (descriptor == null)
                {
                    if (connectionType == ConnectionType.RibbonTemplateGroup) return ImageResources.RibbonTemplateGroupSmall;
                    return ImageResources.DashboardSessionSmall;
                }
                return descriptor.GetSmallImage(connectionSubType);
            }
        }

        public static IImage GetDefaultSmallImage(SessionToolConnectionType connectionType, string connectionSubType)
        {
            var descriptor = SessionToolTypeManager.Find(connectionType, connectionSubType);

            if (descriptor == null) return ImageResources.MacroScriptSessionToolSmall;
            return descriptor.GetSmallImage(connectionSubType);
        }

        public static IImage GetDefaultSmallImage(ApplicationToolConnectionType connectionType, string connectionSubType)
        {
            throw new PlatformNotSupportedException();
        }

        public static IImage GetDefaultSmallImage(CredentialResolverConnectionType connectionType, string connectionSubType)
        {
            var descriptor = CredentialTypeManager.Find(connectionType, connectionSubType);

            if (descriptor == null) return ImageResources.CredentialDefaultSmall;
            return descriptor.GetSmallImage(connectionSubType);
        }

        public static IImage GetFavicon(string website, IImage defaultImage, int timeout = 2000)
        {
            string uriString = string.Empty;

            if (website == "null://")
            {
                return defaultImage;
            }

            try
            {
                Uri uri = new Uri(website);
                // An empty URI string returns null rather than the default image, and nothing is
                // cached for it.
                if (string.IsNullOrEmpty(uri.ToString()))
                {
                    return null;
                }
                UriBuilder uriBuilder = new UriBuilder(website);
                uriBuilder.Path = "/favicon.ico";

                uriString = uriBuilder.Uri.ToString();

                IImage ret;
                if (_faviconCache.TryGetValue(uriString, out ret))
                {
                    return ret;
                }

                // The timeout is in milliseconds, 2000 by default, and applies to this one
                // synchronous request. A null response stream caches and returns the default
                // image; a decoded stream caches the decoded icon.
                var request = WebRequest.Create(uriString);
                request.Timeout = timeout;
                using (System.IO.Stream responseStream = request.GetResponse().GetResponseStream())
                {
                    if (responseStream == null)
                    {
                        _faviconCache.Add(uriString, defaultImage);
                        return defaultImage;
                    }

                    var icon = BitmapWrapperUtils.FromStream(responseStream);
                    _faviconCache.Add(uriString, icon);
                    return icon;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false);

                if (!string.IsNullOrEmpty(uriString))
                {
                    _faviconCache.Add(uriString, defaultImage);
                }
                return defaultImage;
            }
        }

        /// <summary>
        /// Icons come from the system workspace for a real path. For a usable extension, an empty
        /// placeholder file named "RDMTemp" plus the extension is created once in the extensions
        /// directory, and its icon is what the workspace reports for that file type. Without an
        /// extension, and unless allowNoExtension is set, the directory itself is queried instead.
        /// Any exception is logged silently and yields null.
        /// </summary>
        public static IImage GetIconFromExtension(string extension, bool small, bool allowNoExtension = false)
        {
            try
            {
                string extensionFilePath;
                if (!string.IsNullOrEmpty(extension) || allowNoExtension)
                {
                    extensionFilePath = Path.Combine(FileManager.ExtensionsDirectory, "RDMTemp" + extension);
                    if (!File.Exists(extensionFilePath))
                        File.WriteAllText(extensionFilePath, "");
                }
                else
                {
                    extensionFilePath = FileManager.ExtensionsDirectory;
                }

                return NSWorkspace.SharedWorkspace.IconForFile(extensionFilePath).ToIImage();
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns a thumbnail only for an existing file with an image extension; every other case
        /// yields null.
        /// </summary>
        public static IImage GetImage(string fileName, int defaultWidth)
        {
            IImage image = GetFileIconImages(fileName, defaultWidth);

            if (image != null) return image;

            return null;
        }

        /// <summary>
        /// An id that matches no connection falls back to the application's small icon rather than
        /// null.
        /// </summary>
        public static IImage GetImageByConnectionID(string connectionID)
        {
            Connection connection = ConnectionManager.FindConnection(connectionID);

            return connection != null ? GetSmallImage(connection) : ApplicationSmall;
        }

        /// <summary>
        /// A null connection returns -1, which GetSmallImage(int) and GetLargeImage(int) turn into
        /// null. When custom images are enabled, a connection with image data or an image name is
        /// first looked up by its ImageMD5. The type-based switch is used only when that lookup
        /// returns NotFoundImageIndex.
        /// </summary>
        public static int GetImageIndex(Connection connection, bool selected = false)
        {
            if (connection == null) return -1;

            if (!OptionManager.Options.DisableCustomImages)
            {
                if (connection.HasImage || !string.IsNullOrEmpty(connection.ImageName))
                {
                    // Embedded images are registered without a selected copy, so the selected tag
                    // is requested only for connections that have an image name and no embedded
                    // bytes, whose entries LoadConnectionImages registers with a selected copy.
                    int indexInCache = GetImageIndexWithOrWithoutSelectedTag(connection.ImageMD5, !connection.HasImage && selected);
                    if (indexInCache != NotFoundImageIndex) return indexInCache;
                }
            }

            // Each case picks the type and subtype fields of its family and hands them to the
            // matching overload. Add-ons go through GetAddOnImageIndex, which can register an
            // entry on the fly, and everything else uses the plain ConnectionType key.
            switch (connection.ConnectionType)
            {
                case ConnectionType.Group:
                    return GetImageIndex(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType, selected);

                case ConnectionType.Sync:
                    return GetImageIndex(connection.Sync.SyncType, connection.Sync.ConnectionSubType, selected);

                case ConnectionType.Document:
                    return GetImageIndex(connection.Document.DocumentType, connection.Document.ConnectionSubType, selected);

                case ConnectionType.Contact:
                    return GetImageIndex(connection.MetaInformation.ContactType, connection.MetaInformation.ConnectionSubType, selected);

                case ConnectionType.SessionTool:
                    return GetImageIndex(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType, selected);

                case ConnectionType.ApplicationTool:
                    return GetImageIndex(connection.Tools.ApplicationToolConnectionType, connection.Tools.ConnectionSubType, selected);

                case ConnectionType.DataEntry:
                    return GetImageIndex(connection.DataEntry, selected);

                case ConnectionType.CredentialEntry:
                    return GetImageIndex(connection.Credentials.CredentialType, connection.ConnectionSubType, selected);

                case ConnectionType.VPN:
                    return GetImageIndex(connection.VPN.Application, connection.VPN.ApplicationSubType, selected);

                case ConnectionType.AddOn:
                    return GetAddOnImageIndex(connection.ConnectionSubType, selected);

                default:
                    return GetImageIndex(connection.ConnectionType, connection.ConnectionSubType, selected);
            }
        }

        /// <summary>
        /// The id is the prefix plus the enum name, with "_" and the subtype appended only when the
        /// subtype is non-empty. For an enum value named X and subtype Y, the lookup key is the
        /// upper-cased form of "SessionTool_X_Y". Session tools have no family-wide fallback, so a
        /// miss returns the not-found index directly.
        /// </summary>
        public static int GetImageIndex(SessionToolConnectionType connectionType, string connectionSubType, bool selected)
        {
            string id = SessionToolPrefix + connectionType;

            if (!string.IsNullOrEmpty(connectionSubType))
            {
                id += "_" + connectionSubType;
            }

            return GetImageIndexWithOrWithoutSelectedTag(id, selected);
        }

        public static int GetImageIndex(ApplicationToolConnectionType connectionType, string connectionSubType, bool selected)
        {
            string id = ApplicationToolPrefix + connectionType;

            if (!string.IsNullOrEmpty(connectionSubType))
            {
                id += "_" + connectionSubType;
            }

            return GetImageIndexWithOrWithoutSelectedTag(id, selected);
        }

        /// <summary>
        /// A miss on the specific VPN key falls back to the key registered under the plain VPN
        /// connection type name. If that is absent too, the not-found index matching the selected
        /// flag comes back. The Credential, Document, Contact, Sync and Group overloads below
        /// follow the same two-step lookup with their own prefix and family name.
        /// </summary>
        public static int GetImageIndex(VPNApplication connectionType, string connectionSubType, bool selected)
        {
            string id = VPNPrefix + connectionType;

            if (!string.IsNullOrEmpty(connectionSubType))
            {
                id += "_" + connectionSubType;
            }

            int result = GetImageIndexWithOrWithoutSelectedTag(id, selected);

            if (result == NotFoundImageIndex || result == SelectedNotFoundImageIndex)
            {
                return GetImageIndexWithOrWithoutSelectedTag(ConnectionType.VPN.ToString(), selected);
            }

            return result;
        }

        public static int GetImageIndex(CredentialResolverConnectionType connectionType, string connectionSubType, bool selected)
        {
            string id = CredentialResolverPrefix + connectionType;

            if (!string.IsNullOrEmpty(connectionSubType))
            {
                id += "_" + connectionSubType;
            }

            int result = GetImageIndexWithOrWithoutSelectedTag(id, selected);

            if (result == NotFoundImageIndex || result == SelectedNotFoundImageIndex)
            {
                return GetImageIndexWithOrWithoutSelectedTag(ConnectionType.CredentialEntry.ToString(), selected);
            }

            return result;
        }

        public static int GetImageIndex(DocumentConnectionType connectionType, string connectionSubType, bool selected)
        {
            string id = DocumentPrefix + connectionType;

            if (!string.IsNullOrEmpty(connectionSubType))
            {
                id += "_" + connectionSubType;
            }

            int result = GetImageIndexWithOrWithoutSelectedTag(id, selected);

            if (result == NotFoundImageIndex || result == SelectedNotFoundImageIndex)
            {
                return GetImageIndexWithOrWithoutSelectedTag(ConnectionType.Document.ToString(), selected);
            }

            return result;
        }

        public static int GetImageIndex(ContactConnectionType connectionType, string connectionSubType, bool selected)
        {
            string id = ContactPrefix + connectionType;

            if (!string.IsNullOrEmpty(connectionSubType))
            {
                id += "_" + connectionSubType;
            }

            int result = GetImageIndexWithOrWithoutSelectedTag(id, selected);

            if (result == NotFoundImageIndex || result == SelectedNotFoundImageIndex)
            {
                return GetImageIndexWithOrWithoutSelectedTag(ConnectionType.Contact.ToString(), selected);
            }

            return result;
        }

        public static int GetImageIndex(SyncConnectionType connectionType, string connectionSubType, bool selected)
        {
            string id = SyncPrefix + connectionType;

            if (!string.IsNullOrEmpty(connectionSubType))
            {
                id += "_" + connectionSubType;
            }

            int result = GetImageIndexWithOrWithoutSelectedTag(id, selected);

            if (result == NotFoundImageIndex || result == SelectedNotFoundImageIndex)
            {
                return GetImageIndexWithOrWithoutSelectedTag(ConnectionType.Sync.ToString(), selected);
            }

            return result;
        }

        public static int GetImageIndex(GroupConnectionType connectionType, string connectionSubType, bool selected)
        {
            string id = GroupPrefix + connectionType;

            if (!string.IsNullOrEmpty(connectionSubType))
            {
                id += "_" + connectionSubType;
            }

            int result = GetImageIndexWithOrWithoutSelectedTag(id, selected);

            if (result == NotFoundImageIndex || result == SelectedNotFoundImageIndex)
            {
                return GetImageIndexWithOrWithoutSelectedTag(ConnectionType.Group.ToString(), selected);
            }

            return result;
        }

        /// <summary>
        /// Builds the key with the same rule as GetDefaultLargeImage(DataEntryConnection): null,
        /// zero or several types use the Text key, and exactly one type uses its own type and
        /// optional subtype. A miss then falls back to the plain DataEntry type key.
        /// </summary>
        public static int GetImageIndex(DataEntryConnection dataEntryConnection, bool selected)
        {
            string id;
            if (dataEntryConnection == null || dataEntryConnection.ConnectionTypes.Count == 0)
            {
                id = DataEntryPrefix + DataEntryConnectionType.Text;
            }
            else if (dataEntryConnection.ConnectionTypes.Count > 1)
            {
                id = DataEntryPrefix + DataEntryConnectionType.Text;
            }
            else
            {
                DataEntryConnectionType connectionType = dataEntryConnection.ConnectionTypes[0].DataEntryConnectionType;
                string connectionSubType = dataEntryConnection.ConnectionTypes[0].SubConnectionType;

                id = DataEntryPrefix + connectionType;
                if (!string.IsNullOrEmpty(connectionSubType))
                {
                    id += "_" + connectionSubType;
                }
            }

            int result = GetImageIndexWithOrWithoutSelectedTag(id, selected);

            if (result == NotFoundImageIndex || result == SelectedNotFoundImageIndex)
            {
                return GetImageIndexWithOrWithoutSelectedTag(ConnectionType.DataEntry.ToString(), selected);
            }

            return result;
        }

        public static int GetImageIndex(DataEntryConnectionType connectionType, string connectionSubType, bool selected)
        {
            string id = DataEntryPrefix + connectionType;

            if (!string.IsNullOrEmpty(connectionSubType))
            {
                id += "_" + connectionSubType;
            }

            int result = GetImageIndexWithOrWithoutSelectedTag(id, selected);

            if (result == NotFoundImageIndex || result == SelectedNotFoundImageIndex)
            {
                return GetImageIndexWithOrWithoutSelectedTag(ConnectionType.DataEntry.ToString(), selected);
            }

            return result;
        }

        /// <summary>
        /// Used for all remaining connection types. The key is the bare enum name, optionally
        /// followed by "_" and the subtype, with no fallback. This matches the ids
        /// LoadConnectionImages registers for _connectionTypeService descriptors and their
        /// subtypes.
        /// </summary>
        public static int GetImageIndex(ConnectionType connectionType, string connectionSubType, bool selected)
        {
            string id = connectionType.ToString();

            if (!string.IsNullOrEmpty(connectionSubType))
            {
                id += "_" + connectionSubType;
            }

            return GetImageIndexWithOrWithoutSelectedTag(id, selected);
        }

        /// <summary>
        /// Resolution order: a named custom image that loads, then the connection's embedded bytes,
        /// then the type default. An ImageName whose custom image fails to load falls through to
        /// the next step instead of returning null.
        /// </summary>
        public static IImage GetLargeImage(Connection connection)
        {
            if (connection == null) return null;

            if (!string.IsNullOrEmpty(connection.ImageName))
            {
                var customImage = CustomImageManager.LoadCustomLargeImage(connection.ImageName);
                if (customImage != null)
                {
                    return customImage;
                }
            }

            if ((connection.Image != null && connection.Image.Length > 0) == false)
            {
                switch (connection.ConnectionType)
                {
                    case ConnectionType.CredentialEntry:
                        return GetDefaultLargeImage(connection.Credentials.CredentialType, connection.Credentials.ConnectionSubType);

                    case ConnectionType.VPN:
                        return GetDefaultLargeImage(connection.VPN.Application, connection.VPN.ApplicationSubType);

                    case ConnectionType.Contact:
                        return GetDefaultLargeImage(connection.MetaInformation.ContactType, connection.MetaInformation.ConnectionSubType);

                    case ConnectionType.Document:
                        return GetDefaultLargeImage(connection.Document.DocumentType, connection.Document.ConnectionSubType);

                    case ConnectionType.SessionTool:
                        return GetDefaultLargeImage(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);

                    case ConnectionType.Group:
                        return GetDefaultLargeImage(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType);

                    case ConnectionType.DataEntry:
                        return GetDefaultLargeImage(connection.DataEntry);

                    case ConnectionType.ApplicationTool:
                        return GetDefaultLargeImage(connection.Tools.ApplicationToolConnectionType, connection.ConnectionSubType);

                    default:
                        return GetDefaultLargeImage(connection.ConnectionType, connection.ConnectionSubType);
                }
            }

            // Embedded bytes are decoded, and an image wider or taller than 32 pixels is requested
            // again from the factory at 32 by 32. For example, 48x48 becomes 32x32 and 24x24 is
            // returned unchanged, so smaller images are never enlarged here.
            var factory = Kernel.BitmapWrapperFactory;

            var img = factory.Create(new MemoryStream(connection.Image));
            if (img.Width > 32 || img.Height > 32)
            {
                return factory.Create(factory.Create(new MemoryStream(connection.Image)), 32, 32);
            }
            else
            {
                return img;
            }
        }

        /// <summary>
        /// Both index getters return null for -1 or any position beyond the backing list, so they
        /// are safe to feed directly with results of GetImageIndex.
        /// </summary>
        public static IImage GetLargeImage(int index)
        {
            if (index < 0 || _largeImages.Count <= index) return null;
            return _largeImages[index];
        }
        
        /// <summary>
        /// The large and small variants return the same index because GetShellImageIndex always
        /// adds to both shell lists together.
        /// </summary>
        public static int GetShellLargeImageIndex(string fileName)
        {
            return GetShellImageIndex(fileName);
        }

        public static int GetShellSmallImageIndex(string fileName)
        {
            return GetShellImageIndex(fileName);
        }

        public static IImage GetSmallImage(int index)
        {
            if (index < 0 || _smallImages.Count <= index) return null;
            return _smallImages[index];
        }

        /// <summary>
        /// Same resolution order as GetLargeImage. Embedded images are normalized to exactly 16 by
        /// 16, so an 8x8 image is enlarged and a 32x32 one reduced, and only a 16x16 image is
        /// returned as decoded.
        /// </summary>
        public static IImage GetSmallImage(Connection connection)
        {
            if (connection == null) return null;

            if (!string.IsNullOrEmpty(connection.ImageName))
            {
                var customImage = CustomImageManager.LoadCustomSmallImage(connection.ImageName);
                if (customImage != null)
                {
                    return customImage;
                }
            }

            if ((connection.Image != null && connection.Image.Length > 0) == false)
            {
                switch (connection.ConnectionType)
                {
                    case ConnectionType.Contact:
                        return GetDefaultSmallImage(connection.MetaInformation.ContactType, connection.MetaInformation.ConnectionSubType);

                    case ConnectionType.CredentialEntry:
                        return GetDefaultSmallImage(connection.Credentials.CredentialType, connection.Credentials.ConnectionSubType);

                    case ConnectionType.VPN:
                        return GetDefaultSmallImage(connection.VPN.Application, connection.VPN.ApplicationSubType);

                    case ConnectionType.Document:
                        return GetDefaultSmallImage(connection.Document.DocumentType, connection.Document.ConnectionSubType);

                    case ConnectionType.Group:
                        return GetDefaultSmallImage(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType);

                    case ConnectionType.SessionTool:
                        return GetDefaultSmallImage(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);

                    case ConnectionType.DataEntry:
                        return GetDefaultSmallImage(connection.DataEntry);

                    case ConnectionType.ApplicationTool:
                        return GetDefaultSmallImage(connection.Tools.ApplicationToolConnectionType, connection.ConnectionSubType);

                    default:
                        return GetDefaultSmallImage(connection.ConnectionType, connection.ConnectionSubType);
                }
            }

            var factory = Kernel.BitmapWrapperFactory;

            var img = factory.Create(new MemoryStream(connection.Image));
            if (img.Width != 16 || img.Height != 16)
            {
                return factory.Create(factory.Create(new MemoryStream(connection.Image)), 16, 16);
            }
            else
            {
                return img;
            }
        }

        /// <summary>
        /// Looks an image up by name in the given collection and returns its position. A null
        /// collection, empty name or unknown name gives -1.
        /// </summary>
        public static int GetSmallImageIndex(ImageCollection imageList, string name)
        {
            if (imageList != null && string.IsNullOrEmpty(name) == false)
            {
                IImage image = imageList[name];

                if (image != null)
                    return imageList.IndexOf(image);
            }
            return -1;
        }

        /// <summary>
        /// Returns true when any descriptor's image for the subtype compares equal with == to the
        /// given image. A null image or a null descriptor array gives false.
        /// </summary>
        public static bool IsDefaultLargeImage(IImage image, string connectionSubType, IConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null || image == null) return false;
            foreach (var descriptor in descriptors)
            {
                if (descriptor.GetLargeImage(connectionSubType) == image) return true;
            }
            return false;
        }

        public static bool IsDefaultSmallImage(IImage image, string connectionSubType, ConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null || image == null) return false;
            foreach (var descriptor in descriptors)
            {
                if (descriptor.GetSmallImage(connectionSubType) == image) return true;
            }
            return false;
        }

        /// <summary>
        /// Full rebuild; every index handed out earlier becomes stale, so callers must re-query
        /// indices afterwards. The first four registrations produce the fixed indices 0 to 7
        /// declared at the top of the class. Descriptor families follow, each contributing a base
        /// entry and a selected copy per type and per subtype. Custom connection images come last,
        /// and the image lists are filled in a single AddRange at the end.
        /// </summary>
        public static void LoadConnectionImages(Connection[] connections)
        {
            cleanupImageList();

            AddImageToList(GroupSmall, GroupLarge, ConnectionType.Group + GroupSuffix, true);
            AddImageToList(ImageResources.StatusConnectedSmall, ImageResources.StatusConnectedLarge, ConnectionType.StatusConnected + RunningSuffix, true);
            AddImageToList(ImageResources.SessionAddOnSmall, ImageResources.SessionAddOnLarge, ConnectionType.AddOn + NotFoundSuffix, true);
            AddImageToList(ImageResources.GroupRootSmall, ImageResources.GroupRootLarge, ConnectionType.GroupRoot + GroupRootSuffix, true);

            foreach (var connectionTypeDescriptor in _connectionTypeService.Descriptors)
            {
                string connectionType = connectionTypeDescriptor.ConnectionType.ToString();

                AddImageToList(connectionTypeDescriptor.GetSmallImage(), connectionTypeDescriptor.GetLargeImage(), connectionType, true);
                AddConnectionSubTypes(connectionType, connectionTypeDescriptor, connectionTypeDescriptor.ConnectionSubTypeValues);
            }

            foreach (var connectionSessionTypeDescriptor in SessionToolTypeManager.Descriptors)
            {
                string connectionType = SessionToolPrefix + connectionSessionTypeDescriptor.ConnectionType;

                AddImageToList(connectionSessionTypeDescriptor.GetSmallImage(), connectionSessionTypeDescriptor.GetLargeImage(), connectionType, true);
                AddConnectionSubTypes(connectionType, connectionSessionTypeDescriptor, connectionSessionTypeDescriptor.ConnectionSubTypeValues);
            }

            foreach (var credentialResolverTypeDescriptor in CredentialTypeManager.Descriptors)
            {
                string connectionType = CredentialResolverPrefix + credentialResolverTypeDescriptor.ConnectionType;

                AddImageToList(
                    credentialResolverTypeDescriptor.GetSmallImage(), credentialResolverTypeDescriptor.GetLargeImage(), connectionType, true);
                AddConnectionSubTypes(
                    connectionType, credentialResolverTypeDescriptor, credentialResolverTypeDescriptor.ConnectionSubTypeValues);
            }

            // VPN descriptors carry one application and optional subtype each, so the subtype is
            // folded into the id here instead of going through AddConnectionSubTypes.
            foreach (var vpnTypeDescriptor in VPNManager.Descriptors)
            {
                string id = VPNPrefix + vpnTypeDescriptor.Application;

                if (string.IsNullOrEmpty(vpnTypeDescriptor.ApplicationSubType) == false)
                {
                    id += "_" + vpnTypeDescriptor.ApplicationSubType;
                }

                AddImageToList(vpnTypeDescriptor.SmallImage, vpnTypeDescriptor.LargeImage, id, true);
            }

            foreach (var dataEntryConnectionTypeDescriptor in _dataEntryConnectionTypeService.Descriptors)
            {
                string connectionType = DataEntryPrefix + dataEntryConnectionTypeDescriptor.ConnectionType;

                AddImageToList(
                    dataEntryConnectionTypeDescriptor.GetSmallImage(), dataEntryConnectionTypeDescriptor.GetLargeImage(), connectionType, true);
                AddConnectionSubTypes(
                    connectionType, dataEntryConnectionTypeDescriptor, dataEntryConnectionTypeDescriptor.ConnectionSubTypeValues);
            }

            foreach (var groupTypeDescriptor in _groupTypeService.Descriptors)
            {
                string connectionType = GroupPrefix + groupTypeDescriptor.ConnectionType;
                AddImageToList(groupTypeDescriptor.GetSmallImage(), groupTypeDescriptor.GetLargeImage(), connectionType, true);
                AddConnectionSubTypes(connectionType, groupTypeDescriptor, groupTypeDescriptor.ConnectionSubTypeValues);
            }

            foreach (var documentTypeDescriptor in DocumentTypeManager.Descriptors)
            {
                string connectionType = DocumentPrefix + documentTypeDescriptor.ConnectionType;

                AddImageToList(
                    documentTypeDescriptor.GetSmallImage(), documentTypeDescriptor.GetLargeImage(), connectionType, true);
                AddConnectionSubTypes(
                    connectionType, documentTypeDescriptor, documentTypeDescriptor.ConnectionSubTypeValues);
            }

            foreach (var contactTypeDescriptor in ContactTypeManager.Descriptors)
            {
                string connectionType = ContactPrefix + contactTypeDescriptor.ConnectionType;

                AddImageToList(
                    contactTypeDescriptor.GetSmallImage(), contactTypeDescriptor.GetLargeImage(), connectionType, true);
                AddConnectionSubTypes(
                    connectionType, contactTypeDescriptor, contactTypeDescriptor.ConnectionSubTypeValues);
            }

            // Only the given connections and their direct Children are scanned; deeper descendants
            // are not added. Entries are keyed by ImageMD5, so connections whose images share a
            // hash share one entry, and later duplicates are skipped.
            if (connections != null)
            {
                List<Connection> conToScan = new List<Connection>();

                foreach (var connection in connections)
                {
                    conToScan.Add(connection);
                    foreach (var childConnection in connection.Children)
                    {
                        conToScan.Add(childConnection);
                    }
                }

                foreach (var connection in conToScan)
                {
                    // The option is re-read on each pass but checked before any work, so when
                    // custom images are disabled the loop stops at its first iteration.
                    if (OptionManager.Options.DisableCustomImages) break;

                    if (connection.HasImage || !string.IsNullOrEmpty(connection.ImageName))
                    {
                        // Embedded bytes are decoded once and the same bitmap serves as both small
                        // and large image, with no selected copy. Named custom images load
                        // separate small and large files and do get a selected copy.
                        if (connection.HasImage)
                        {
                            using (var imageStream = new MemoryStream(connection.Image))
                            {
                                var bitMap = Kernel.BitmapWrapperFactory.Create(imageStream);
                                AddImageToList(bitMap, bitMap, connection.ImageMD5, false);
                            }
                        }
                        else if (!string.IsNullOrEmpty(connection.ImageName))
                        {
                            var smallImage = CustomImageManager.LoadCustomSmallImage(connection.ImageName);
                            var largeImage = CustomImageManager.LoadCustomLargeImage(connection.ImageName);
                            AddImageToList(smallImage, largeImage, connection.ImageMD5, true);
                        }
                    }
                }
            }

            // The modifier array lines up position by position with _smallImages and _largeImages,
            // so entry i of each image list gets the modifier recorded for position i.
            var imagesModifier = ImagesModifier.ToArray();
            SmallImageList.Images.AddRange(_smallImages.ToArray(), imagesModifier);
            LargeImageList.Images.AddRange(_largeImages.ToArray(), imagesModifier);
        }

        /// <summary>
        /// Incremental variant for connections that appear after a full load. It does not clear
        /// anything, and ids already present are left untouched. Each new entry is mirrored
        /// straight into both image lists, so positions stay aligned without a rebuild.
        /// </summary>
        public static void LoadConnectionImagesAddHoc(Connection[] connections)
        {
            if (connections != null)
            {
                List<Connection> conToScan = new List<Connection>();

                foreach (var connection in connections)
                {
                    conToScan.Add(connection);
                    foreach (var childConnection in connection.Children)
                    {
                        conToScan.Add(childConnection);
                    }
                }

                foreach (var connection in conToScan)
                {
                    if (OptionManager.Options.DisableCustomImages) break;

                    if (connection.HasImage || !string.IsNullOrEmpty(connection.ImageName))
                    {
                        if (connection.HasImage)
                        {
                            var bitMap = Kernel.BitmapWrapperFactory.Create(new MemoryStream(connection.Image));
                            AddImageToListAddHoc(bitMap, bitMap, connection.ImageMD5, false);
                            // Skips the image-name branch; a connection with embedded bytes never
                            // also registers its named image here.
                            continue;
                        }
                        else if (!string.IsNullOrEmpty(connection.ImageName))
                        {
                            var smallImage = CustomImageManager.LoadCustomSmallImage(connection.ImageName);
                            var largeImage = CustomImageManager.LoadCustomLargeImage(connection.ImageName);
                            AddImageToListAddHoc(smallImage, largeImage, connection.ImageMD5, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers every subtype value under the type id followed by "_" and the subtype, each
        /// with a selected copy. A descriptor that returns null for a subtype image leaves that id
        /// unregistered, so lookups for it get the not-found index.
        /// </summary>
        private static void AddConnectionSubTypes(string connectionType, IConnectionTypeDescriptor descriptor, IEnumerable<string> values)
        {
            using (var e = values.GetEnumerator())
                while (e.MoveNext())
                {
                    var connectionSubType = e.Current;

                    string id = connectionType + "_" + connectionSubType;
                    AddImageToList(descriptor.GetSmallImage(connectionSubType), descriptor.GetLargeImage(connectionSubType), id, true);
                }
        }

        /// <summary>
        /// Registers nothing when either image is null. A base id that already exists is kept as
        /// first registered, but a missing selected variant is still added. Each new position
        /// equals the current count minus one, and all three backing lists grow together.
        /// </summary>
        private static void AddImageToList(IImage smallImage, IImage largeImage, string id, bool addSelected = false)
        {
            if (smallImage == null || largeImage == null)
                return;

            id = id.ToUpper();

            if (!_images.ContainsKey(id))
            {
                _smallImages.Add(smallImage);
                _largeImages.Add(largeImage);
                //Default
                ImagesModifier.Add(null);
                _images.Add(id, _smallImages.Count - 1);
            }

            if (addSelected)
            {
                id += "_Running";

                if (!_images.ContainsKey(id))
                {
                    // The selected entry holds copies, so the modifier registered with it is
                    // paired with objects separate from the base entry's images.
                    IImage small = smallImage.Copy();
                    IImage large = largeImage.Copy();
                    _smallImages.Add(small);
                    _largeImages.Add(large);
                    ImagesModifier.Add(SelectedImageModifier);
                    _images.Add(id, _smallImages.Count - 1);
                }
            }
        }
        /// <summary>
        /// Unlike AddImageToList, an id already present returns at once, so no selected variant is
        /// added for it later. Every new entry is also appended to both image lists so the returned
        /// positions stay valid against them.
        /// </summary>
        private static void AddImageToListAddHoc(IImage smallImage, IImage largeImage, string id, bool addSelected = false)
        {
            id = id.ToUpper();

            if (_images.ContainsKey(id))
                return;

            _smallImages.Add(smallImage);
            _largeImages.Add(largeImage);
            //Default
            ImagesModifier.Add(null);

            _images.Add(id, _smallImages.Count - 1);

            SmallImageList.Images.Add(smallImage, null);
            LargeImageList.Images.Add(largeImage, null);

            if (addSelected)
            {
                id += "_Running";

                if (!_images.ContainsKey(id))
                {
                    IImage small = smallImage.Copy();
                    IImage large = largeImage.Copy();
                    _smallImages.Add(small);
                    _largeImages.Add(large);
                    ImagesModifier.Add(SelectedImageModifier);
                    _images.Add(id, _smallImages.Count - 1);

                    SmallImageList.Images.Add(small, SelectedImageModifier);
                    LargeImageList.Images.Add(large, SelectedImageModifier);
                }
            }
        }

        /// <summary>
        /// Turns SVG text into a drawing image of size by size points. The conversion runs through
        /// ThreadManager.Invoke, and the resulting NSImage is cast to the drawing Image type
        /// through an explicit conversion.
        /// </summary>
        public class SvgConverterService : ISvgConverterService
        {
            public Daldevel.Drawing.Image Convert(string svgText, string name, int size)
            {
                AppKit.NSImage img = null;
                ThreadManager.Invoke(() => img = ImageHelper.CreateImageFromSVGContent(svgText, name, new CoreGraphics.CGSize(size, size)), false);

                return (Daldevel.Drawing.Image)img;
            }
        }

        /// <summary>
        /// Empties the image lists and all backing structures together; only LoadConnectionImages
        /// calls it, right before re-registering every entry.
        /// </summary>
        private static void cleanupImageList()
        {
            LargeImageList.Images.Clear();
            SmallImageList.Images.Clear();

            _smallImages.Clear();
            _largeImages.Clear();
            ImagesModifier.Clear();
            _images.Clear();

        }

        /// <summary>
        /// Variables in the path are expanded first, and the file must exist. Only .png, .jpg,
        /// .jpeg and .ico, in any letter case, produce a thumbnail, scaled by ImageHelper to
        /// defaultWidth. It is round-tripped through NSData bytes into an IImage.
        /// </summary>
        private static IImage GetFileIconImages(string fileName, int defaultWidth)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;

            fileName = Kernel.VariableService.ExpandVariables(fileName);

            if (!File.Exists(fileName)) return null;

            string extension = StringUtils.NullToEmpty(Path.GetExtension(fileName)).ToLower();

            if (extension == ".png" || extension == ".jpg" || extension == ".jpeg" || extension == ".ico")
            {
                return BitmapWrapperUtils.FromStream(new MemoryStream(Foundation.Extensions.ToNSData(
                    ImageHelper.CreateFileThumbnail(new NSImage(fileName), defaultWidth)).ToArray()));
            }

            return null;
        }

        /// <summary>
        /// Appends the running suffix for selected lookups before upper-casing, so callers can pass
        /// ids in any case. A miss returns 5 when selected and 4 otherwise.
        /// </summary>
        private static int GetImageIndexWithOrWithoutSelectedTag(string id, bool selected)
        {
            if (selected) id += RunningSuffix;

            id = id.ToUpper();

            if (_images.ContainsKey(id) == false)
            {
                return selected ? SelectedNotFoundImageIndex : NotFoundImageIndex;
            }
            return _images[id];
        }

        /// <summary>
        /// Shell icons are cached per file extension, including the empty extension of a file
        /// without one, because both icon requests pass allowNoExtension. If either icon request
        /// fails, nothing is added and -1 is returned.
        /// </summary>
        private static int GetShellImageIndex(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return -1;

            var extension = Path.GetExtension(fileName);

            string key = extension;

            if (ShellSmallImageList.Images.ContainsKey(extension) == false)
            {
                IImage largeImage = GetIconFromExtension(extension, true, true);
                if (largeImage != null) largeImage.ImageName = key;
                IImage smallImage = GetIconFromExtension(extension, false, true);
                if (smallImage != null) smallImage.ImageName = key;

                if (largeImage != null && smallImage != null)
                {
                    // Entries are added to both shell lists in the same call, so the index read
                    // from the small list also addresses the large list.
                    ShellSmallImageList.Images.Add(largeImage, null);
                    ShellLargeImageList.Images.Add(smallImage, null);
                }
                else
                {
                    return -1;
                }
            }

            return ShellSmallImageList.Images.IndexOfKey(key);
        }
    }
}
