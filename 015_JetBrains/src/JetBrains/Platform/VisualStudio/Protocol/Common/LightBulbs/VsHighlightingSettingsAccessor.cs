/*
 * Expression selectors, one per field of VsHighlightingSettings, that name individual settings
 * entries for the settings API.
 */
using System;
using System.Linq.Expressions;
using JetBrains.Annotations;

namespace JetBrains.Platform.VisualStudio.Protocol.Common.LightBulbs
{
  public static class VsHighlightingSettingsAccessor
  {
    /// <summary>
    /// These are expression trees rather than compiled delegates, so the selected member can be
    /// read from the expression; each one simply returns the matching field.
    /// </summary>
    [NotNull] public static readonly Expression<Func<VsHighlightingSettings, VsLightBulbDisplayMode>> VsLightBulbDisplayMode = key => key.VsLightBulbDisplayMode;
    [NotNull] public static readonly Expression<Func<VsHighlightingSettings, bool>> ShowVsLightBulbActionsInSubmenu = key => key.ShowVsLightBulbActionsInSubmenu;
    [NotNull] public static readonly Expression<Func<VsHighlightingSettings, bool>> DisableVsLightBulbActionsFiltering = key => key.DisableVsLightBulbActionsFiltering;
    [NotNull] public static readonly Expression<Func<VsHighlightingSettings, bool>> EnableVsLightBulbActionsRetrievalTimeout = key => key.EnableVsLightBulbActionsRetrievalTimeout;
    [NotNull] public static readonly Expression<Func<VsHighlightingSettings, bool>> SuppressVsSquiggles = key => key.SuppressVsSquiggles;
    [NotNull] public static readonly Expression<Func<VsHighlightingSettings, bool>> ImportVsSquiggles = key => key.ImportVsSquiggles;
  }
}
