

/*
 * Supplies the app's shared color palette as static NSColor fields. Most fields check the running
 * macOS version when the class is initialized. On Mojave or later they load a named color from the
 * app's asset catalog, and a named color can follow the system appearance. On older systems they
 * fall back to a fixed calibrated RGBA value or a system color. Fallback components are 0–255
 * values divided by 255 to reach AppKit's 0–1 range, and a few fields reuse earlier fields, so
 * declaration order matters.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client
{
    /// <summary>
    /// Fields are public and not readonly, so any code can replace a color. Static initializers run
    /// top to bottom, and a field read before its own initializer has run is still null.
    /// </summary>
    public static class ColorConstants
    {
        // some colors
        public static NSColor DarkGreen = NSColor.FromCalibratedRgba(5f / 255f, 113f / 255, 0f / 255f, 1f);

        // Dashboard
        public static NSColor DashboardBoxBorder = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("dashboardBoxBorder") : NSColor.FromCalibratedRgba(184f / 255, 184f / 255, 184f / 255, 1);
        /// <summary>
        /// Worked fallback: 221f / 255 ≈ 0.867 for red, green and blue alike, an opaque light grey.
        /// The int divisor is promoted to float because the numerator is float.
        /// </summary>
        public static NSColor DashboardDarkBackground = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("dashboardDarkBackground") : NSColor.FromCalibratedRgba(221f / 255, 221f / 255, 221f / 255, 1);

        // Some Becomes Hardcoded because OSX Mojave dark mode is not officially suppoted yet.
        public static NSColor DefaultBackground = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("defaultBackground") : NSColor.FromCalibratedRgba(0.986f, 1f, 0.98f, 1f);

        /// <summary>
        /// Not version-dependent. It is also the pre-Mojave value of ClickedRibbonButton, so it
        /// must stay declared above that field.
        /// </summary>
        public static NSColor RibbonTabText = NSColor.FromCalibratedRgba(207f / 255f, 216f / 255, 231f / 255, 1f);
        /// <summary>
        /// Fixed color that stands in for MainWindowBackground and RibbonTabSelectedText before
        /// Mojave. Keep it above both, or they would capture null during static initialization.
        /// </summary>
        public static NSColor ClearWindowBackground = NSColor.FromCalibratedRgba(44f / 255f, 109f / 255, 181f / 255, 1f);
        /// <summary>
        /// Before Mojave a clicked ribbon button gets the same color as ribbon tab text.
        /// </summary>
        public static NSColor ClickedRibbonButton = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("clickedRibbonButton") : RibbonTabText;
        public static NSColor HoveredRibbonButton = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("hoveredRibbonButton") : NSColor.White;
        public static NSColor HoveredRibbonItem = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("hoveredRibbonItem") : NSColor.FromCalibratedRgba(243f / 255f, 243f / 255, 243f / 255, 1f);
        public static NSColor ToggledRibbonButton = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("toggledRibbonButton") : NSColor.FromCalibratedRgba(250f / 255, 250f / 255, 250f / 255, 1f);
        /// <summary>
        /// Before Mojave the main window shares ClearWindowBackground's value, so reassigning that
        /// field first would change this one too.
        /// </summary>
        public static NSColor MainWindowBackground = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("mainWindowBackground") : ClearWindowBackground;
        public static NSColor RibbonQuickToolbarButtonDisabled = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("ribbonQuickToolbarButtonDisabled") : NSColor.FromCalibratedRgba(97f / 255f, 127f / 255, 175f / 255, 1f);
        public static NSColor RibbonTabBackground = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("ribbonTabBackground") : NSColor.FromCalibratedRgba(236f / 255, 236f / 255, 236f / 255, 1f);
        public static NSColor RibbonTabBorder = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("ribbonTabBorder") : NSColor.FromCalibratedRgba(28f / 255f, 79f / 255, 146f / 255, 1f);
        public static NSColor RibbonTabSelectedText = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("ribbonTabSelectedText") : ClearWindowBackground;
        public static NSColor ActionBarBackground = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("actionBarBackground") : NSColor.FromCalibratedRgba(244f / 255f, 244f / 255, 244f / 255, 1f);
        public static NSColor ActionBarBorder = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("actionBarBorder") : NSColor.FromCalibratedRgba(204f / 255f, 204f / 255, 204f / 255, 1f);
        public static NSColor ClickedRDMToolbarButton = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("clickedRDMToolbarButton") : NSColor.FromCalibratedRgba(199f / 255f, 199f / 255, 199f / 255, 1f);
        public static NSColor HightlightedGray = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("highlightedGray") : NSColor.DarkGray;
        public static NSColor Separator = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("separator") : NSColor.FromCalibratedRgba(0.835f, 0.835f, 0.835f, 1f);
        /// <summary>
        /// Before Mojave this falls back to AppKit's system LightGray rather than a calibrated
        /// value.
        /// </summary>
        public static NSColor RDMBaseViewText = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("rdmBaseViewText") : NSColor.LightGray;
        public static NSColor Border = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("border") : NSColor.FromCalibratedRgba(0.698f, 0.698f, 0.698f, 1.0f);
        /// <summary>
        /// The unfocused fallback of 0.827 is lighter than Border's 0.698, so on older systems an
        /// unfocused border shows fainter.
        /// </summary>
        public static NSColor BorderUnfocused = SystemHelper.GetOSXVersion() >= SystemHelper.OSXMojave ? NSColor.FromName("borderUnfocused") : NSColor.FromCalibratedRgba(0.827f, 0.827f, 0.827f, 1.0f);
    }
}
