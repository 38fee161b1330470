namespace Daldevel.RemoteDesktopManager.Managers
{
    public interface ISvgConverterService
    {
        Daldevel.Drawing.Image Convert(string svgText, string name, int size);
    }
}
