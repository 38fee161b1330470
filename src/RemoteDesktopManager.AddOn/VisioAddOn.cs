/*
 * Describes a Visio document session add-on to its base class through property overrides: its
 * identity, display name, description, search keywords, icons and the display modes it supports.
 * Every override returns a fixed value, and the class keeps no state of its own.
 */
using System;
using System.Linq;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;

namespace RemoteDesktopManager.AddOn
{
    public class VisioAddOn : BaseSessionAddOn3
    {
        #region Constants
        public const string ADDON_ID = "{AE5119B6-5752-44C0-8AB5-B1C13D3C9645}";
        #endregion

        #region Constructors
        public VisioAddOn()
        {
        }
        #endregion

        #region Properties
        public override string AddOnDescription => "Offers the ability to open Microsoft Visio documents from Remote Desktop Manager.";

        /// <summary>
        /// Parses ADDON_ID on each read, so every call yields an equal Guid.
        /// </summary>
        public override Guid AddOnID => new Guid(ADDON_ID);

        public override SessionAddOnConnectionCategory ConnectionCategory => SessionAddOnConnectionCategory.Document;

        /// <summary>
        /// Builds a new array on every access, so a caller that changes it does not alter later
        /// results.
        /// </summary>
        public override string[] Keywords => new string[] { "Cartographie", "Chart" };

        public override IImage LargeImage => ImageResources.DocumentVisioLarge;

        public override string Name => "Microsoft Visio";

        public override IImage SmallImage => ImageResources.DocumentVisioSmall;

        /// <summary>
        /// Embedded and external modes are both reported as supported.
        /// </summary>
        public override bool SupportEmbedded => true;

        public override bool SupportExternal => true;

        #endregion
    }
}
