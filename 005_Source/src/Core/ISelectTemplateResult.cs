// ISelectTemplateResult: what the dialog behind UIService returns (SelectTemplateResult in UIService implements it).
namespace Core
{
	public interface ISelectTemplateResult
	{
		System.Windows.Forms.DialogResult Result { get; set; }

		string TemplateId { get; set; }

		System.Guid[] TemplateIds { get; set; }
	}
}
