using Foundation;
using System.CodeDom.Compiler;

namespace Daldevel.RemoteDesktopManager
{
    [GeneratedCode ("iOS Designer", "1.0")]
    partial class WaykChallengeQuestionViewController
    {
        [Outlet]
        AppKit.NSTextField txtQuestion { get; set; }
        
        void ReleaseDesignerOutlets()
        {
            if (txtQuestion != null) {
                txtQuestion.Dispose ();
                txtQuestion = null;
            }
        }
    }
}
