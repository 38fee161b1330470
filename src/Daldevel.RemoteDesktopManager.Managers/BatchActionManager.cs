using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class BatchActionManager
	{
		public static BatchActionResult ExecuteBatchAction(BaseBatchAction action, Connection connection, BatchActionParameter parameter)
		{
			if (action == null || connection == null)
			{
				return null;
			}

			if (!action.CanExecute(connection, parameter))
			{
				return new BatchActionResult
				{
					ConnectionId = connection.ID,
					Status = BatchActionResultStatus.Warning,
					Message = string.Format("The action {0} does not apply to {1}", action.Name, connection.Name),
				};
			}

			try
			{
				var result = action.Execute(connection, parameter) ?? new BatchActionResult { Status = BatchActionResultStatus.Success };
				result.ConnectionId = connection.ID;
				return result;
			}
			catch (Exception ex)
			{
				Kernel.LogService.LogSilentError(ex);
				return new BatchActionResult
				{
					ConnectionId = connection.ID,
					Status = BatchActionResultStatus.Failure,
					Message = ex.Message,
				};
			}
		}
	}
}
