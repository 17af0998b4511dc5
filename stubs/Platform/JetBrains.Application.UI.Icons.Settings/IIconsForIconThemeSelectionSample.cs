// Stand-in for the platform's samples of icons that the options page of the icons' theme previews.
using System.Collections.Generic;
using JetBrains.UI.Icons;

namespace JetBrains.Application.UI.Icons.Settings
{
  public interface IIconsForIconThemeSelectionSample
  {
    IEnumerable<IconId> SampleIcons { get; }
  }
}
