/*
 * Holds the timeouts used when gathering light bulb actions, plus a zone marker tying this
 * namespace to the text controls protocol zone.
 */
using System;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.IDE.UI.Options;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Resources;
using JetBrains.TextControl;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.LightBulbs
{
  public static class VsLightBulbConstants
  {
    // 600 ms for top-level items and 300 ms for nested items.
    public static readonly TimeSpan VsTopLevelActionSetsTimeout = TimeSpan.FromMilliseconds(600);
    public static readonly TimeSpan VsNestedActionSetsTimeout = TimeSpan.FromMilliseconds(300);

    /// <summary>
    /// The 8 s safeguard timeout below is four times this 2 s provider timeout.
    /// </summary>
    public static readonly TimeSpan BulbItemsProviderTimeout = TimeSpan.FromSeconds(2);
    public static readonly TimeSpan BulbItemsProviderSafeGuardTimeout = TimeSpan.FromSeconds(8);
  }

  [ZoneMarker]
  // MelbeTra disable once UnusedType.Global
  public class ZoneMarker : IRequire<ITextControlsProtocolZone>
  {
  }
}
