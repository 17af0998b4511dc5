/*
 * Builds an inline page under the General container for choosing the application icon theme. The
 * constructor adds a combo bound to the stored theme selection and derives from that same setting
 * a property holding the matching IconTheme. It then flattens the icons of every injected sample
 * and hands both the property and the icons to a preview control. IconSelectionToTheme is the
 * mapping used for the derived property.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.Annotations;
using JetBrains.Application.Icons.Settings;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Icons;
using JetBrains.Application.UI.Icons.Settings;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options.General
{
    /// <summary>
    /// PageId serves as both the page id and its name; Inline nesting and IsAlignedWithParent keep
    /// the page inside the General container.
    /// </summary>
    [DotCoverOptionsPage(PageId, PageId, null, ParentId = DotCoverGeneralOptionsContainerPage.PageId,
      NestingType = OptionPageNestingType.Inline, IsAlignedWithParent = true, Sequence = 1)]
    internal class DotCoverIconsThemeOptionsPage : CustomSimpleOptionsPage
    {
        public const string PageId = "StandaloneIconsTheme";

      public DotCoverIconsThemeOptionsPage(
        Lifetime lifetime,
        [NotNull] OptionsSettingsSmartContext optionsSettingsSmartContext,
        [NotNull] IEnumerable<IIconsForIconThemeSelectionSample> samples,
        [NotNull] IThreading threading,
        [NotNull] IconIdOwnersMap iconIdOwners,
        [NotNull] IViewable<IThemedIconThemeOracle> themeOracles,
        [NotNull] ILogger logger)
        : base(lifetime, optionsSettingsSmartContext)
      {
        // Each RadioOptionPoint pairs a stored enum value with its label: Automatic plus the three
        // values that IconSelectionToTheme maps.
        AddComboOption((ThemedIconSettings o) => o.IconThemeSelection, "Application icons theme:",
          new RadioOptionPoint(IconThemeSelection.Automatic, "Automatic selection"),
          new RadioOptionPoint(IconThemeSelection.Color, "Color"),
          new RadioOptionPoint(IconThemeSelection.Gray, "Gray"),
          new RadioOptionPoint(IconThemeSelection.GrayDark, "Dark Gray"));

        // Reads the same setting as the combo for this page's lifetime and maps it through
        // IconSelectionToTheme, so the preview receives an IconTheme instead of the raw selection;
        // the string only names the derived property.
        var currentTheme = optionsSettingsSmartContext.GetValueProperty(lifetime, (ThemedIconSettings o) =>
          o.IconThemeSelection).Select(lifetime, "IconThemeSelection => IconTheme property", IconSelectionToTheme);
        // Concatenates the SampleIcons of every sample; with no samples the sequence is empty.
        var allIcons = samples.SelectMany(sample => sample.SampleIcons);

        AddCustomOption(new ThemedIconsPreviewAutomation(lifetime, threading, iconIdOwners, themeOracles, currentTheme, allIcons, logger));
      }

      /// <summary>
      /// Turns a selection into a single-aspect theme. For example, Gray gives
      /// IconTheme.FromSingleAspect(GenericIconThemeAspect.Gray). Automatic, or any value without a
      /// case, falls through to null, which is why the result is marked CanBeNull.
      /// </summary>
      [CanBeNull]
      private static IconTheme IconSelectionToTheme(IconThemeSelection selection)
      {
        switch (selection)
        {
          case IconThemeSelection.Color:
            return IconTheme.FromSingleAspect(GenericIconThemeAspect.Color);
          case IconThemeSelection.Gray:
            return IconTheme.FromSingleAspect(GenericIconThemeAspect.Gray);
          case IconThemeSelection.GrayDark:
            return IconTheme.FromSingleAspect(GenericIconThemeAspect.GrayDark);
        }

        return null;
      }
    }
}
