// Stand-in for the platform's side of a presented item's text that an image of it is drawn on.
namespace JetBrains.Application.UI.Controls.Utils
{
  public enum ImagePlacement
  {
    Left,
    Right
  }
}
