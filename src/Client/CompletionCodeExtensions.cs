using Daldevel.Protocols;

namespace Client
{
	public static class CompletionCodeExtensions
	{
		public static TransferView.Transfer.CompletionStatus ToCompletionStatus(this CompletionCode code)
		{
			switch (code)
			{
				case CompletionCode.Success:
					return TransferView.Transfer.CompletionStatus.Success;
				case CompletionCode.Aborted:
				case CompletionCode.Ignored:
					return TransferView.Transfer.CompletionStatus.Cancelled;
				default:
					return TransferView.Transfer.CompletionStatus.Error;
			}
		}
	}
}
