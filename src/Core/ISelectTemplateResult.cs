namespace Core
{
	public interface ISelectTemplateResult
	{
		System.Windows.Forms.DialogResult Result { get; set; }

		string TemplateId { get; set; }

		System.Guid[] TemplateIds { get; set; }
	}
}
