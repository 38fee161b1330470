namespace Daldevel.RemoteDesktopManager.Services
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using AppKit;
    using Core;
    using Daldevel.RemoteDesktopManager.Properties;

    public partial class UIService
    {
        /// <summary>
        /// Shows the message over <paramref name="window"/> (or on its own) with the buttons asked for;
        /// <paramref name="result"/>, when given, gets the button pressed.
        /// </summary>
        public void ShowNsSheet(string message, MessageBoxButtons buttons, Action<DialogResult> result, NSWindow window = null)
        {
            var answers = Daldevel.RemoteDesktopManager.MessageBox.GetResults(buttons);
            var texts = new List<string>();
            foreach (var answer in answers)
            {
                texts.Add(Daldevel.RemoteDesktopManager.MessageBox.GetText(answer));
            }

            var index = (int)DialogHelper.RunNSAlert(NSAlertStyle.Informational, message, null, window, texts.ToArray());
            var dialogResult = index >= 0 && index < answers.Length ? answers[index] : DialogResult.Cancel;

            result?.Invoke(dialogResult);
        }

        /// <summary>
        /// A question with up to three answers: the first gives Yes, the second No, the third Cancel. An answer without
        /// text is left out.
        /// </summary>
        public DialogResult ShowThreeButtonDecisionDialog(IWindow window, string message, string firstButton, string secondButton, string thirdButton, string informativeText = null)
        {
            var texts = new List<string>();
            var answers = new List<DialogResult>();

            AddAnswer(texts, answers, firstButton, DialogResult.Yes);
            AddAnswer(texts, answers, secondButton, DialogResult.No);
            AddAnswer(texts, answers, thirdButton, DialogResult.Cancel);

            if (texts.Count == 0)
            {
                AddAnswer(texts, answers, UIResources.butOk, DialogResult.Yes);
            }

            var nsWindow = window != null ? window.ToNSWindow() : null;
            var index = (int)DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, string.IsNullOrEmpty(informativeText) ? null : informativeText, nsWindow, texts.ToArray());

            // No answer (the alert dismissed) is the safe one: do not go on.
            return index >= 0 && index < answers.Count ? answers[index] : DialogResult.No;
        }

        private static void AddAnswer(List<string> texts, List<DialogResult> answers, string text, DialogResult answer)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            texts.Add(text);
            answers.Add(answer);
        }
    }
}
