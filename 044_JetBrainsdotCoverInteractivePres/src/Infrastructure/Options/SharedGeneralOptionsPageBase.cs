/*
 * Builds the shared general options page: checkboxes bound to GeneralSettingsKey booleans for
 * confirming unsaved snapshot closing, mapping source file paths and using NGen images. Two more
 * options are added only when the product configuration reports internal mode.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Environment.Helpers;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Interactive.Presentation.Infrastructure.Options
{
  public class SharedGeneralOptionsPageBase : SimpleOptionsPage
  {
    public const string PageId = "SharedGeneralOptionsPage";

    public SharedGeneralOptionsPageBase(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext,
      [NotNull] ProductConfigurations productConfigurations) : base(lifetime, optionsSettingsSmartContext)
    {
      // Checked up front because the constructor calls IsInternalMode on it below.
      if (productConfigurations == null)
        throw new ArgumentNullException("productConfigurations");

      AddBoolOption((GeneralSettingsKey k) => k.AskUserForSnapshotSave, "_Confirm closing unsaved snapshots");
      AddBoolOption((GeneralSettingsKey k) => k.EnableSnapshotFilesMapping, "Auto _map source files paths in snapshots");
      AddBoolOption((GeneralSettingsKey k) => k.UseNGenImages, "Use _NGen images if supported");

      // Outside internal mode the two internal checkboxes are never added, so these settings
      // cannot be edited from this page.
      if (productConfigurations.IsInternalMode())
      {
        // This uses the RichText overload of AddBoolOption, while the other options here pass
        // plain strings.
        AddBoolOption((GeneralSettingsKey k) => k.EnableWorkspaceHostDebugInternal, new RichText("Enable workspace host _debug (Internal)"));
        AddBoolOption((GeneralSettingsKey k) => k.EnableUpdatesTracking, "Enable updates tracking (Internal)");
      }
    }
  }
}
