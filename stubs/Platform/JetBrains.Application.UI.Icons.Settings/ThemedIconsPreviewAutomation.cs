// Stand-in for the platform's view model of the preview of icons in the theme chosen, on the options page of the icons'
// theme (the preview is drawn by the host's options dialog, not here): the icons and the theme that they are shown in.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.UI.Icons;
using JetBrains.Util;

namespace JetBrains.Application.UI.Icons.Settings
{
  public class ThemedIconsPreviewAutomation
  {
    public ThemedIconsPreviewAutomation(Lifetime lifetime, IThreading threading, IconIdOwnersMap iconIdOwners,
      IViewable<IThemedIconThemeOracle> themeOracles, IProperty<IconTheme> theme, IEnumerable<IconId> icons, ILogger logger)
    {
      Theme = theme;
      Icons = icons.ToList();
    }

    /// <summary>The theme chosen; null where it is chosen with the colour theme.</summary>
    public IProperty<IconTheme> Theme { get; }

    public IList<IconId> Icons { get; }
  }
}
