/*
 * Drives TrueKey two-factor prompts through a view controller. Each Ask method shows the Form if
 * it is hidden and sets its message and enabled buttons, plus the device list when choosing a
 * method. It then blocks the calling thread, polling Form.Answer every millisecond until something
 * else sets it. The answer is cleared so the next prompt waits afresh, then mapped to an Answer
 * value. CHECK, CANCEL and unrecognised answers close the Form, while RESEND, EMAIL and device
 * choices leave it open for the following prompt. Form must be assigned before any Ask method
 * runs.
 */
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.TrueKeyManagement;
using System.Threading;
using static Daldevel.TrueKeyManagement.ITrueKeyUI;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class TrueKeyUI : ITrueKeyUI
    {
        /// <summary>
        /// These are the strings that Form.Answer is compared against in the Ask methods.
        /// </summary>
        public const string CANCEL = "cancel";
        public const string CHECK = "check";
        public const string EMAIL = "email";
        public const string DEVICE = "device";
        public const string RESEND = "resend";

        private TrueKeyUIViewController windows;
        public TrueKeyUIViewController Form
        {
            get { return windows; }
            set { windows = value; }
        }

        public TrueKeyUI()
        {
        }

        public override Answer AskToChooseOob(string[] names, string email, Answer[] validAnswers)
        {
            if (!Form.Visible)
            {
                Form.Show();
            }
            
            string choose = MsgResources.PleaseChooseTheTwoFactorAuthenticationMethod + "\n\n";
            string pushMessage = MsgResources.PushMessageAPushMessageWillBeSentToTheSelectedDevice + "\n\n";
            string verificationEmail = string.Format(MsgResources.VerificationEmailAVerificationEmailWillBeSentToX, email);
            Form.ChangeLabelText(choose + pushMessage + verificationEmail);

            Form.SetButtonsStates(validAnswers);
            Form.SetDevices(names);

            // The loop has no timeout. It ends only when Form.Answer holds a non-empty string,
            // which has to be set from outside this blocked thread.
            while (string.IsNullOrEmpty(Form.Answer))
            {
                Thread.Sleep(1);
            }

            string result = Form.Answer;
            // Resetting to null keeps a stale answer from satisfying the next prompt's wait loop.
            Form.Answer = null;

            switch (result)
            {
                case EMAIL:
                    return Answer.EMAIL;
                case DEVICE:
                    // Form.Device is one-based, so device 1 maps to DEVICE0 and device 3 to
                    // DEVICE0 plus 2.
                    return (Answer)((int)Answer.DEVICE0 + (Form.Device - 1));
                case CANCEL:
                    Form.Close();
                    return Answer.CANCEL;
                // Any answer string other than the listed constants is treated as a cancel.
                default:
                    Form.Close();
                    return Answer.CANCEL;
            }
        }

        public override Answer AskToWaitForEmail(string email, Answer[] validAnswers)
        {
            if (!Form.Visible)
            {
                Form.Show();
            }
            
            Form.ChangeLabelText(string.Format(MsgResources.AVerificationEmailHasBeenSentToXPleaseCheckYourInboxConfirmAndThenpressOk, email));
            Form.SetButtonsStates(validAnswers);

            while (string.IsNullOrEmpty(Form.Answer))
            {
                Thread.Sleep(1);
            }

            string result = Form.Answer;
            Form.Answer = null;

            switch (result)
            {
                case CHECK:
                    Form.Close();
                    return Answer.CHECK;
                case RESEND:
                    return Answer.RESEND;
                case CANCEL:
                    Form.Close();
                    return Answer.CANCEL;
                default:
                    Form.Close();
                    return Answer.CANCEL;
            }
        }

        public override Answer AskToWaitForOob(string name, string email, Answer[] validAnswers)
        {
            if (!Form.Visible)
            {
                Form.Show();
            }
            
            Form.ChangeLabelText(string.Format(MsgResources.APushMessageHasBeenSentToXPleaseCheckYourDeviceConfirmAndThenPressOk, name, email));
            Form.SetButtonsStates(validAnswers);

            while (string.IsNullOrEmpty(Form.Answer))
            {
                Thread.Sleep(1);
            }

            string result = Form.Answer;
            Form.Answer = null;

            switch (result)
            {
                case CHECK:
                    Form.Close();
                    return Answer.CHECK;
                case RESEND:
                    return Answer.RESEND;
                // Unlike AskToWaitForEmail, this prompt also accepts EMAIL, which is returned with
                // the Form left open.
                case EMAIL:
                    return Answer.EMAIL;
                case CANCEL:
                    Form.Close();
                    return Answer.CANCEL;
                default:
                    Form.Close();
                    return Answer.CANCEL;
            }
        }
    }
}
