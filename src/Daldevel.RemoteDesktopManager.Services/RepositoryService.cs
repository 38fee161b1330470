/*
 * Exposes repository queries and changes as an IRepositoryService instance. Every property and
 * method forwards to the static RepositoryManager on each call, so values are read fresh and not
 * stored here. Only ServiceName is computed locally.
 */
#nullable enable

using System;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class RepositoryService : IRepositoryService
    {

        public RepositoryService()
        {
        }

        public string DefaultRepositoryIDString 
        { 
            get 
            {
                return RepositoryManager.DefaultRepositoryIDString;
            }
        }

        public Guid GlobalRepositoryID
        {
            get
            {
                return RepositoryManager.GlobalRepositoryID;
            }
        }

        public bool IsSupported
        {
            get
            {
                return RepositoryManager.IsSupported;
            }
        }

        public Guid NoneRepositoryID
        {
            get
            {
                return RepositoryManager.NoneRepositoryID;
            }
        }

        /// <summary>
        /// GetCurrentMethod here returns the property's get accessor. Its MethodInfo is handed to
        /// the GetSummary extension, and that result is returned.
        /// </summary>
        public string ServiceName
        {
            get
            {
                return System.Reflection.MethodInfo.GetCurrentMethod().GetSummary();
            }
        }

        public string RepositoryID
        {
            get
            {
                return RepositoryManager.RepositoryID;
            }
        }

        /// <summary>
        /// newRepositoryID may be null, and both IDs go to RepositoryManager.DeleteRepository
        /// unchanged.
        /// </summary>
        public bool DeleteRepository(Guid repositoryID, Guid? newRepositoryID)
        {
            return RepositoryManager.DeleteRepository(repositoryID, newRepositoryID);
        }

        public RepositoryEntity[] GetAllRepositories()
        {
            return RepositoryManager.GetAllRepositories();
        }

        public bool IsRepositoryEmpty(Guid repositoryID)
        {
            return RepositoryManager.IsRepositoryEmpty(repositoryID);
        }

        /// <summary>
        /// The name, the ID and the manager are forwarded as given, and the annotation allows a
        /// null manager.
        /// </summary>
        public bool RepositoryNameExists(String name, String repositoryId, ISecurityManager? manager)
        {
            return RepositoryManager.RepositoryNameExists(name, repositoryId, manager);
        }

        /// <summary>
        /// The nullable annotation allows a null repository, which is passed through without a
        /// check here.
        /// </summary>
        public SaveDataRowResult SaveRepository(RepositoryEntity? repository)
        {
            return RepositoryManager.SaveRepository(repository);
        }
    }
}
