namespace Daldevel.RemoteDesktopManager.Properties
{
    public static partial class MsgResources
    {
        public static string TheNumberOfIterationsMustBeAtLeastX => "The number of iterations must be at least {0}.";
    }
}
