/*
 * Builds an options page of checkboxes bound to GeneralSettingsKey fields. Three options are
 * always added, and two internal ones are added only when the product configuration reports
 * internal mode. productConfigurations is required and is used only for that mode check.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Environment.Helpers;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.Options.General
{
  public class SharedGeneralOptionsPageBase : SimpleOptionsPage
  {
    public const string PageId = "SharedGeneralOptionsPage";

    public SharedGeneralOptionsPageBase(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext,
      [NotNull] ProductConfigurations productConfigurations) : base(lifetime, optionsSettingsSmartContext)
    {
      if (productConfigurations == null)
      {
        throw new ArgumentNullException(nameof(productConfigurations));
      }

      AddBoolOption((GeneralSettingsKey k) => k.AskUserForSnapshotSave, "_Confirm closing unsaved snapshots");
      AddBoolOption((GeneralSettingsKey k) => k.EnableSnapshotFilesMapping, "Auto _map source files paths in snapshots");
      AddBoolOption((GeneralSettingsKey k) => k.UseNGenImages, "Use _NGen images if supported");

      // The check runs once, while the page is being constructed, so a change of mode is reflected
      // only when the page is built again.
      if (productConfigurations.IsInternalMode())
      {
        AddBoolOption((GeneralSettingsKey k) => k.EnableWorkspaceHostDebugInternal, "Enable workspace host _debug (Internal)");
        AddBoolOption((GeneralSettingsKey k) => k.EnableUpdatesTracking, "Enable updates tracking (Internal)");
      }
    }
  }
}
