/*
 * Exposes the favorite folders held by Managers.FavoriteManager as a custom folder manager,
 * reading that manager's folder list directly and saving its folders after every add or delete.
 */
using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class FavoriteCustomFolderManager : CustomFolderManager
    {
        public FavoriteCustomFolderManager() : base()
        {
        }

        public override ICustomConnectionFolder[] Folders
        {
            get { return Managers.FavoriteManager.Folders; }
        }

        public override ICustomConnectionFolder Find(Connection connection)
        {
            if (connection == null)
                return null;

            var folders = Managers.FavoriteManager.Folders;
            var id = connection.ID.ToString();

            foreach (var it in folders)
            {
                // The first folder whose IDs hold the connection's ID string wins, compared
                // case-insensitively under the current culture; no match returns null.
                if (it.IDs.Contains(id, StringComparer.CurrentCultureIgnoreCase))
                {
                    return it;
                }
            }

            return null;
        }

        public void AddFolder(string currentGroup, string name)
        {
            Managers.FavoriteManager.AddFolder(currentGroup, name);
            // The save follows each change, so the change is persisted before this method returns.
            Managers.FavoriteManager.SaveFavoriteFolders();
        }

        public void DeleteFolder(string customFolderName)
        {
            Managers.FavoriteManager.DeleteFolder(customFolderName);
            Managers.FavoriteManager.SaveFavoriteFolders();
        }
    }
}
