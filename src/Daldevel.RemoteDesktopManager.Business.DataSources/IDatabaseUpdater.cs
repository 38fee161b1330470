using System;
using System.Data;
using Daldevel.DatabaseUpgrade;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public interface IDatabaseUpdater
	{
		int MaxUpgradeRetry { get; }

		IDbConnection OpenUpgradeConnection();

		int ExecuteScript(string script, IDbTransaction dbTransaction);

		bool UpgradeConfirmationPrompt();

		void ShowWaitProgress(bool silent);

		void HideWaitProgress();

		void BeforeUpgrade(bool silent);

		void AfterUpgrade(bool silent);

		void ShowUpgradeError(Exception ex, DatabaseUpgradeAction action);

		void LogInfo(string message);

		void LogSilentError(Exception ex);
	}
}
