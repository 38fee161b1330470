/*
 * Base class for batch actions run over connections, with neutral defaults: a generic category, a
 * null name and the ribbon edit-batch image. By default it applies to nothing, produces no result
 * and has an empty parameter. Setup takes the whole connection array and builds the parameter that
 * CanExecute and Execute then receive for each connection. Commit receives the collected results.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class BaseBatchAction
    {
        IImage _largeImage = ImageResources.RibbonEditBatchLarge;
        IImage _smallImage = ImageResources.RibbonEditBatchLarge;

        public BaseBatchAction()
        {
        }

        virtual public BatchActionCategory Category
        {
            get
            {
                return BatchActionCategory.Generic;
            }
        }

        public IImage LargeImage
        {
            get { return _largeImage; }
            // Subclasses can replace the default image through this protected setter.
            protected set { _largeImage = value; }
        }

        virtual public string Name
        {
            get { return null; }
        }

        public IImage SmallImage
        {
            get { return _smallImage; }
            protected set { _smallImage = value; }
        }

        /// <summary>
        /// Returns false, so a subclass that does not override this applies to no connection.
        /// </summary>
        virtual public bool CanExecute(Connection connection, BatchActionParameter parameter)
        {
            return false;
        }

        /// <summary>
        /// By default the results are only handed to the UI service for display.
        /// </summary>
        public virtual void Commit(BatchActionResults batchActionResults)
        {
            Daldevel.RemoteDesktopManager.Kernel.UIService.ShowBatchActionResults(batchActionResults);
        }

        virtual public BatchActionResult Execute(Connection connection, BatchActionParameter parameter)
        {
            return null;
        }

        public virtual BatchActionParameter Setup(Connection[] connections)
        {
            return new BatchActionParameter();
        }
    }
}
