/*
 * Carries a challenge question and the user's response as key-value observable strings, both
 * starting empty. When the nib loads, it shows the question in a read-only text field.
 */
using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager;

[Register("WaykChallengeQuestionViewController")]
public partial class WaykChallengeQuestionViewController : BaseViewController
{
    private string _question = string.Empty;
    private string _response = string.Empty;

    [Export("question")]
    public string Question
    {
        get => _question;
        // Set Question before the nib wakes: AwakeFromNib copies it into txtQuestion once, and
        // this setter does not update the field itself.
        set
        {
            WillChangeValue("question");
            _question = value;
            DidChangeValue("question");
        }
    }

    [Export("response")]
    public string Response
    {
        get => _response;
        set
        {
            WillChangeValue("response");
            _response = value;
            DidChangeValue("response");
        }
    }

    public WaykChallengeQuestionViewController(nint handle) : base(handle)
    {
    }

    [Export("initWithCoder:")]
    public WaykChallengeQuestionViewController(NSCoder coder) : base(coder)
    {
    }

    public WaykChallengeQuestionViewController() : base(nameof(WaykChallengeQuestionViewController), NSBundle.MainBundle)
    {
    }

    public override void AwakeFromNib()
    {
        base.AwakeFromNib();
        // Made non-editable so that the user cannot alter the displayed question.
        txtQuestion!.Editable = false;
        txtQuestion!.StringValue = this.Question;
    }


    public new WaykChallengeQuestionView View => (WaykChallengeQuestionView)base.View;
}
