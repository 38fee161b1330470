// Turns SVG text into an image; the start sets ImageResources.SvgConverterService to ImageManager.SvgConverterService.
namespace Daldevel.RemoteDesktopManager.Managers
{
    public interface ISvgConverterService
    {
        Daldevel.Drawing.Image Convert(string svgText, string name, int size);
    }
}
