/*
 * Turns image names into images. Names starting with SYS_ resolve to connection type descriptors
 * registered in the static constructor. Any other name is matched against a color table: the
 * longest color name found in it is cut out to locate an SVG file, and the SVG's circle background
 * fill is rewritten to that color before conversion. Results are cached per size in two
 * dictionaries keyed by a path string. A themed color yields one image carrying both light and
 * dark representations, and the list of available SVGs is scanned once and kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using AppKit;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class CustomImageManager
    {
        public const string SystemPrefix = "SYS_";

        /// <summary>
        /// Colors are matched by substring in LoadImage, and the longest match wins, so "-Default"
        /// and "Default" can coexist: "server-Default" picks the blue "-Default" entry, while
        /// "serverDefault" matches only the themed "Default".
        /// </summary>
        static readonly List<CustomImageColorDefinition> s_imageColorDefinitions = new List<CustomImageColorDefinition>();
        /// <summary>
        /// Maps "SYS_" + TypeID to a descriptor; only the first descriptor added for a key is kept.
        /// </summary>
        static readonly Hashtable s_specialImages = new Hashtable();

        /// <summary>
        /// Keys are the ".png" path strings built in LoadCustomLargeImage; they serve only as
        /// lookup keys, and no file is read at that path here.
        /// </summary>
        private static readonly Dictionary<string, Image> s_cachedImage = new Dictionary<string, Image>();
        private static readonly Dictionary<string, Image> s_smallCachedImage = new Dictionary<string, Image>();
        /// <summary>
        /// Stays null until the first GetCustomLargesImages call, then holds the scan result for
        /// the rest of the process.
        /// </summary>
        private static List<CustomImageSet> s_customImageList;

        static CustomImageManager()
        {
            s_imageColorDefinitions.Add(new CustomImageColorDefinition("-Default", "#2481EB", NSColor.FromCalibratedRgb(36, 129, 235)));
            s_imageColorDefinitions.Add(new CustomImageColorDefinition("Green", "#339900", NSColor.FromCalibratedRgb(51, 153, 0)));
            s_imageColorDefinitions.Add(new CustomImageColorDefinition("Lime", "#00FF00", NSColor.FromCalibratedRgb(0, 255, 0)));
            s_imageColorDefinitions.Add(new CustomImageColorDefinition("Gray", "#787878", NSColor.FromCalibratedRgb(120, 120, 120)));
            s_imageColorDefinitions.Add(new CustomImageColorDefinition("Orange", "#FF9900", NSColor.FromCalibratedRgb(255, 153, 0)));
            s_imageColorDefinitions.Add(new CustomImageColorDefinition("Purple", "#CC66CC", NSColor.FromCalibratedRgb(204, 102, 204)));
            s_imageColorDefinitions.Add(new CustomImageColorDefinition("Red", "#FF0000", NSColor.FromCalibratedRgb(255, 0, 0)));
            s_imageColorDefinitions.Add(new CustomImageColorDefinition("Blue-Red", "#3300CC", NSColor.FromCalibratedRgb(51, 0, 204)));
            s_imageColorDefinitions.Add(new CustomImageColorDefinition("LightBrown", "#EAB766", NSColor.FromCalibratedRgb(234, 183, 102)));
            // The only themed entry, giving a near-black circle for light appearance and a
            // near-white one for dark.
            s_imageColorDefinitions.Add(new ThemedCustomImageColorDefinition("Default", "#0A0A0A", NSColor.FromCalibratedRgb(10, 10, 10), "#F5F5F5", NSColor.FromCalibratedRgb(245, 245, 245)));

            // Data entry descriptors are registered first, so they win over a connection type
            // descriptor sharing the same TypeID.
            foreach (DataEntryConnectionTypeDescriptor descriptor in DataEntryConnectionTypeManager.Descriptors)
            {
                AddSpecialImage($"{SystemPrefix}{descriptor.TypeID}", descriptor);
            }

            foreach (ConnectionTypeDescriptor descriptor in ConnectionTypeManager.Descriptors)
            {
                AddSpecialImage($"{SystemPrefix}{descriptor.TypeID}", descriptor);
            }
        }


        public static string DefaultColorName => "-Default";
        public static string DefaultSamplePrefix => "network_windows_server";

        public static CustomImageColorDefinition[] Definitions => s_imageColorDefinitions.ToArray();

        /// <summary>
        /// Returns a new array each call, so callers cannot alter the cached list.
        /// </summary>
        public static CustomImageSet[] GetCustomLargesImages()
        {
            if (s_customImageList == null)
            {
                s_customImageList = LoadCustomLargeImages();
            }
            return s_customImageList.ToArray();
        }

        public static Image LoadCustomLargeImage(string imageName)
        {
            // A SYS_ name with no registered descriptor falls through to the normal SVG lookup
            // below.
            if (imageName.StartsWith(SystemPrefix))
            {
                if (s_specialImages[imageName] is IConnectionTypeDescriptor descriptor)
                {
                    return descriptor.DefaultLargeImage.ToNSImage();
                }
            }

            // For "server-Green" the key is the custom image path combined with "server-Green",
            // plus ".png".
            var key = $"{FileUtils.Combine(FileManager.CustomImagePath, imageName)}.png";
            if (s_cachedImage.ContainsKey(key))
            {
                return s_cachedImage[key];
            }
            else
            {
                // A null result for a missing SVG is not cached, so every later call checks the
                // file again.
                return LoadImage(imageName, 32, key, s_cachedImage);
            }
        }

        public static Image LoadCustomSmallImage(string imageName)
        {
            if (imageName.StartsWith(SystemPrefix))
            {
                var descriptor = s_specialImages[imageName] as IConnectionTypeDescriptor;
                if (descriptor != null)
                {
                    return descriptor.DefaultSmallImage.ToNSImage();
                }
            }

            // The "-small.png" suffix keeps small keys distinct from the large ones, even though
            // the two sizes live in separate dictionaries.
            var key = $"{FileUtils.Combine(FileManager.CustomImagePath, imageName)}-small.png";
            if (s_smallCachedImage.ContainsKey(key))
            {
                return s_smallCachedImage[key];
            }
            else
            {
                return LoadImage(imageName, 16, key, s_smallCachedImage);
            }
        }

        /// <summary>
        /// With a null definition, the name is used unchanged and the circle is filled white.
        /// </summary>
        private static Image LoadImageFromSvg(string imageName, CustomImageColorDefinition colorDefinition, int size, string key, Dictionary<string, Image> cache)
        {
            string imagePrefix = imageName;
            string hexColor = "#FFFFFF";

            // Single Colored Image :
            // Image is already colored or it's a white circle
            if (colorDefinition != null)
            {
                // Every occurrence of the color name is removed, e.g. "server-Green" becomes
                // "server", which gives server.svg.
                imagePrefix = imagePrefix.Replace(colorDefinition.Name, string.Empty); // Remove the color from the name
                hexColor = colorDefinition.ColorHex;
            }

            // Read the SVG file 
            var svgLocation = FileUtils.Combine(FileManager.CustomSvgImagePath, imagePrefix) + ".svg";
            if (!File.Exists(svgLocation)) return null;

            var svgText = File.ReadAllText(svgLocation);
            // Only circles whose style text starts exactly with fill #F5F5F5 or #FFFFFF are
            // recolored; any other fill stays as drawn.
            svgText = svgText // Replace the circle background
                        .Replace("<circle style=\"fill:#F5F5F5;\"", "<circle style=\"fill:" + hexColor + ";\"")
                        .Replace("<circle style=\"fill:#FFFFFF;\"", "<circle style=\"fill:" + hexColor + ";\"");

            // The converter name carries the full colored name and the size, so each color and
            // size variant gets its own name, and the pixel size passes through DpiManager
            // scaling.
            var image = ImageResources.SvgConverterService.Convert(svgText, $"{imageName}.{size}.{size}", DpiManager.ScaleSize(size));
            cache.AddOrUpdate(key, image);
            return image;
        }

        /// <summary>
        /// Reached only through LoadImage's type check, so colorDefinition is never null there and
        /// the white and black defaults are not applied on that path.
        /// </summary>
        private static Image LoadImageFromSvg(string imageName, ThemedCustomImageColorDefinition colorDefinition, int size, string key, Dictionary<string, Image> cache)
        {
            string imagePrefix = imageName;
            string hexColor = "#FFFFFF";
            string darkHexColor = "#000000";

            if (colorDefinition != null)
            {
                imagePrefix = imagePrefix.Replace(colorDefinition.Name, string.Empty); // Remove the color from the name
                hexColor = colorDefinition.ColorHex;
                darkHexColor = colorDefinition.DarkColorHex;
            }

            // Read the SVG file 
            var svgLocation = FileUtils.Combine(FileManager.CustomSvgImagePath, imagePrefix) + ".svg";
            if (!File.Exists(svgLocation)) return null;

            var svgText = File.ReadAllText(svgLocation);

            var svgTextLight = svgText // Replace the circle background
                .Replace("<circle style=\"fill:#F5F5F5;\"", "<circle style=\"fill:" + hexColor + ";\"")
                .Replace("<circle style=\"fill:#FFFFFF;\"", "<circle style=\"fill:" + hexColor + ";\"");

            var svgTextDark = svgText // Replace the circle background
                .Replace("<circle style=\"fill:#F5F5F5;\"", "<circle style=\"fill:" + darkHexColor + ";\"")
                .Replace("<circle style=\"fill:#FFFFFF;\"", "<circle style=\"fill:" + darkHexColor + ";\"");

            // The cast to NSImage is needed to read the representations of both renderings.
            var lightImage = (NSImage)ImageResources.SvgConverterService.Convert(svgTextLight, $"{imageName}.{size}.{size}", DpiManager.ScaleSize(size));
            // The ".dark." segment keeps the dark rendering's name apart from the light one.
            var darkImage = (NSImage)ImageResources.SvgConverterService.Convert(svgTextDark, $"{imageName}.dark.{size}.{size}", DpiManager.ScaleSize(size));

            // The composite carries the light name, so callers get a single image that holds both
            // variants.
            var customImage = new NSImage() { Name = $"{imageName}.{size}.{size}" };
            customImage.AddRepresentations(lightImage.Representations());

            var customImageRepresentations = darkImage.Representations();
            // Dark representations are tagged with the DarkAqua appearance name so AppKit can
            // select them under dark appearance; the untagged light ones serve otherwise.
            customImageRepresentations.ForEach(c => c.SetAppearanceName(NSAppearance.NameDarkAqua));
            customImage.AddRepresentations(customImageRepresentations);

            Image image = customImage;

            cache.AddOrUpdate(key, image);
            return image;
        }

        /// <summary>
        /// Scans only the top level of the SVG folder. Each file becomes a set named base +
        /// "-Default", e.g. "server.svg" gives "server-Default", which LoadImage maps back to
        /// server.svg with the blue default color.
        /// </summary>
        private static List<CustomImageSet> LoadCustomLargeImages()
        {
            var list = new List<CustomImageSet>();

            // A missing folder yields an empty list, and because the caller stores it, the folder
            // is not checked again.
            if (!Directory.Exists(FileManager.CustomSvgImagePath))
            {
                return list;
            }

            foreach (var file in Directory.EnumerateFiles(FileManager.CustomSvgImagePath, "*.svg"))
            {
                var customImageSet = new CustomImageSet();
                var imageName = Path.GetFileNameWithoutExtension(file);
                // A file named only ".svg" gives an empty base name and is skipped.
                if (!string.IsNullOrEmpty(imageName))
                {
                    var baseName = imageName;
                    customImageSet.ImageName = baseName + DefaultColorName;
                    // The hash is computed from the base name text, not from the file contents.
                    customImageSet.ImageMD5 = EncryptionManager.CalculateMD5(baseName);
                    customImageSet.SvgImagePath = file;
                    list.Add(customImageSet);
                }
            }

            return list;
        }

        /// <summary>
        /// Duplicate keys are silently ignored rather than thrown on by Hashtable.Add.
        /// </summary>
        private static void AddSpecialImage(string colorkey, IConnectionTypeDescriptor descriptor)
        {
            if (s_specialImages.ContainsKey(colorkey)) return;
            s_specialImages.Add(colorkey, descriptor);
        }

        /// <summary>
        /// Sorting by name length means a name containing both "Red" and "Blue-Red" resolves to
        /// "Blue-Red", and ties keep table order. With no match, a null definition goes to the
        /// non-themed overload and gives a white circle.
        /// </summary>
        private static Image LoadImage(string imageName, int size, string key, Dictionary<string, Image> cache)
        {
            // Find the image color
            var currentDefinition = s_imageColorDefinitions.Where(c => imageName.Contains(c.Name)).OrderByDescending(c => c.Name.Length).FirstOrDefault();

            // Overloads are chosen at compile time, so the pattern match is needed to route themed
            // definitions to the dual-appearance loader.
            if (currentDefinition is ThemedCustomImageColorDefinition themedImageColorDefinition)
            {
                return LoadImageFromSvg(imageName, themedImageColorDefinition, size, key, cache);
            }
            else
            {
                return LoadImageFromSvg(imageName, currentDefinition, size, key, cache);
            }
        }

        /// <summary>
        /// Name is the substring searched for in image names and stripped from them, and ColorHex
        /// is the text inserted into the SVG fill.
        /// </summary>
        public class CustomImageColorDefinition
        {
            public CustomImageColorDefinition(string name, string colorHex, NSColor color)
            {
                Name = name;
                ColorHex = colorHex;
                Color = color;
            }

            public NSColor Color { get; set; }

            public string ColorHex { get; set; }

            public string Name { get; set; }
        }

        /// <summary>
        /// Adds a second hex color that the themed loader uses for the dark-appearance rendering.
        /// </summary>
        public class ThemedCustomImageColorDefinition : CustomImageColorDefinition
        {
            public ThemedCustomImageColorDefinition(string name, string lightColorHex, NSColor lightColor, string darkColorHex, NSColor darkColor)
                : base(name, lightColorHex, lightColor)
            {
                DarkColor = darkColor;
                DarkColorHex = darkColorHex;
            }

            public NSColor DarkColor { get; set; }

            public string DarkColorHex { get; set; }
        }
    }
}
