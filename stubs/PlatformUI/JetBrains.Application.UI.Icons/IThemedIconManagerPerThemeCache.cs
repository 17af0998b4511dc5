// Stand-in for the platform's cache of icons' images of one theme.
using System.Windows.Media;
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Icons
{
  public interface IThemedIconManagerPerThemeCache
  {
    ImageSource GetIconImageSource(IconId iconId);
  }
}
