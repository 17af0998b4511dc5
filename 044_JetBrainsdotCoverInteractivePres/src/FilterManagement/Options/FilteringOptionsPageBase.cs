/*
 * Builds an options page with two sections: runtime filters applied during a coverage session, and
 * filters applied to coverage results. Runtime filters are edited through a button that opens the
 * filters dialog via EditFiltersRoutine, and a virtual hook lets derived pages add more runtime
 * options. Results filters are a bool setting plus a list of excluded file masks, which is written
 * back to FilteringSettings on every list change.
 */
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Controls.Dialogs;
using JetBrains.Application.UI.Controls.StringCollectionEdit.Impl;
using JetBrains.Application.UI.Controls.StringCollectionEdit.Impl.Buttons;
using JetBrains.Application.UI.Controls.StringCollectionEdit.Impl.Items;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Resources;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Actions;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Options.ViewModels;
using JetBrains.Lifetimes;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Options
{
  public class FilteringOptionsPageBase : CustomSimpleOptionsPage
  {
    public const string PageId = "dotCoverFiltering";

    public FilteringOptionsPageBase(
      Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext,
      EditFiltersRoutine editFiltersRoutine,
      IPromptWinForm promptWinForm) : base(lifetime, optionsSettingsSmartContext)
    {
      AddHeader("Runtime coverage filters");
      AddText("dotCover applies these filters during a coverage session. Use these filters to exclude unnecessary assemblies/types/members from analysis and speed up the session.");
      AddEmptyLine();

      AddCustomOption(new EditCoverageFiltersButtonViewModel(myLifetime,editFiltersRoutine,
        "Assembly-, type-, type-member-level coverage filters:", "Edit..."));

      // This is called from the base constructor, so an override runs before the derived class's
      // constructor body and cannot rely on fields that body assigns.
      CreateAdditionalRuntimeFiltersOptions();

      AddHeader("Coverage results filters");
      AddText("dotCover applies these filters to coverage results. Use these filters to exclude unnecessary (e.g., auto-generated) files from the results and reduce \"noise\" in the coverage tree.");
      AddEmptyLine();

      AddBoolOption((FilteringSettings s) => s.HideAutoProperties, "Exclude auto-properties from coverage results");
      AddCustomOption(CreateExcludedFileMasksViewModel(lifetime, optionsSettingsSmartContext, promptWinForm));
    }

    /// <summary>
    /// Empty by default. Derived pages add their own runtime filter options here, and they appear
    /// before the coverage results section.
    /// </summary>
    protected virtual void CreateAdditionalRuntimeFiltersOptions()
    {
    }


    private static IAutomation CreateExcludedFileMasksViewModel(
      Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext, IPromptWinForm promptWinForm)
    {
      var itemViewModelFactory = new DefaultCollectionEditItemViewModelFactory();

      var btnProviderFactory =
        new DefaultButtonProviderFactory(lifetime, promptWinForm,
          itemViewModelFactory,
          s => s.Length > 0 ? null : "The string must not be empty.",
          new DefaultButtonProviderCaptions(
            null,
            FilterManagementThemedIcons.AddExcludedFileMask.Id));

      var viewModel = new StringCollectionEditViewModel(lifetime,
        "Exclude file masks (?, *, ** wildcards are supported)",
        btnProviderFactory, itemViewModelFactory);

      // Loads the existing masks, which are the keys of the indexed FileMasksToExclude setting, as
      // the initial items.
      foreach (var fileMask in optionsSettingsSmartContext.EnumEntryIndices(
        (FilteringSettings settings) => settings.FileMasksToExclude))
      {
        viewModel.AddItem(fileMask);
      }

      // Every add, remove or change in the list rewrites the whole indexed setting from the
      // current items, rather than applying only the single change.
      viewModel.Items.CollectionChanged +=
        (o, e) =>
        {
          var stringsToExclude =
            viewModel.Items.Where(x => !string.IsNullOrEmpty(x.PresentableName)).Select(
              x => Pair.Of(x.PresentableName.ToString(), true));

          optionsSettingsSmartContext.SetIndexedValues((FilteringSettings s) => s.FileMasksToExclude, stringsToExclude);
        };

      return viewModel;
    }
  }
}
