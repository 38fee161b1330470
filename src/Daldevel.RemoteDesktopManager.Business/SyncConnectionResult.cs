using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class SyncConnectionResult
	{
		private readonly List<SyncConnectionAction> actions = new List<SyncConnectionAction>();

		public SyncConnectionResult(int taskCount, string dataSourceId, string repositoryId)
		{
			this.TaskCount = taskCount;
			this.DataSourceId = dataSourceId;
			this.RepositoryId = repositoryId;
		}

		public int TaskCount { get; private set; }

		public int CompletedTaskCount { get; private set; }

		public string DataSourceId { get; private set; }

		public string RepositoryId { get; private set; }

		public SyncConnectionAction[] Actions
		{
			get
			{
				lock (this.actions)
				{
					return this.actions.ToArray();
				}
			}
		}

		/// <summary>A synchronizer ended; its action (if it found something to do) joins the result.</summary>
		public void Complete(SyncConnectionAction action)
		{
			lock (this.actions)
			{
				if (action != null && (action.NewConnections.Count + action.DeletedConnections.Count + action.MovedConnections.Count) > 0)
				{
					this.actions.Add(action);
				}

				this.CompletedTaskCount++;
			}
		}
	}
}
