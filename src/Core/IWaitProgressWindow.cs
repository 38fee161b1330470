namespace Core
{
	public interface IWaitProgressWindow
	{
		/// <summary>A line under the message naming the step under way.</summary>
		string AdditionalStatus { get; set; }

		/// <summary>Moves the bar one step on.</summary>
		void IncrementProgress();
	}
}
