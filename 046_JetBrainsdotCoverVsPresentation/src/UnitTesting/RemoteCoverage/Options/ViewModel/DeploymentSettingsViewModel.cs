/*
 * Keeps the remote coverage deployment list in step with the settings store. The constructor loads
 * the stored items and adds one blank row if none were stored. Only after that does it subscribe
 * to collection changes. Each item gets its own nested lifetime, which carries its property-change
 * subscription and its removal handler. Adding, removing or editing any item rebuilds the full
 * id-to-path dictionary and writes it back through the settings helper.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options.ViewModel
{
  public class DeploymentSettingsViewModel : AAutomation, IOptionCanBeVisible, IOptionCanBeEnabled
  {
    private readonly Lifetime myLifetime;
    private readonly IContextBoundSettingsStore mySettingsStore;

    public DeploymentSettingsViewModel(Lifetime lifetime, IContextBoundSettingsStore settingsStore)
    {
      myLifetime = lifetime;
      mySettingsStore = settingsStore;
      DeploymentItems = new System.Collections.ObjectModel.ObservableCollection<DeploymentItemViewModel>();
      AddItemCommand = new DelegateCommand(AddItemCommandHandler);
      IsVisibleProperty = new Property<bool>(lifetime, "DeploymentSettingsViewModel.IsVisibleProperty", true);
      IsEnabledProperty = new Property<bool>(lifetime, "DeploymentSettingsViewModel.IsEnabledProperty", true);
      var storedDeploymentItems = RemoteCoverageSettingsHelper.GetDeploymentItems(mySettingsStore);
      foreach (var item in storedDeploymentItems)
        AddItem(item.Key, item.Value.SourceDirectoryPath.FullPath);
      if (DeploymentItems.IsEmpty())
        AddItem(0, string.Empty);
      // The subscription is made after the initial rows are added, so loading stored items does
      // not write them straight back to settings.
      lifetime.AddBracket(() => DeploymentItems.CollectionChanged += OnDeploymentItemsCollectionChanged, () => DeploymentItems.CollectionChanged -= OnDeploymentItemsCollectionChanged);
    }

    public System.Collections.ObjectModel.ObservableCollection<DeploymentItemViewModel> DeploymentItems { get; private set; }
    public ICommand AddItemCommand { get; private set; }
    public IProperty<bool> IsVisibleProperty { get; set; }
    public IProperty<bool> IsEnabledProperty { get;  private set; }

    private void AddItemCommandHandler()
    {
      var nextId = 0;
      // Picks the smallest id not yet in use; with ids 0, 1 and 3 present, the loop stops at 2.
      while (DeploymentItems.Any(item => item.Id == nextId))
        nextId++;
      AddItem(nextId, string.Empty);
    }

    private void AddItem(int id, string sourcePath)
    {
      // A child lifetime per item lets one row be torn down on removal while the others stay
      // subscribed.
      var lifetimeDefinition = DataFlow.Lifetimes.Define(myLifetime);
      // The last argument is false only for an item added while the list is empty.
      var item = new DeploymentItemViewModel(lifetimeDefinition.Lifetime, id, sourcePath, DeploymentItems.Count > 0);
      lifetimeDefinition.Lifetime.AddBracket(() => item.PropertyChanged += OnDeploymentItemPropertyChanged, () => item.PropertyChanged -= OnDeploymentItemPropertyChanged);
      item.RemovingRequested.Advise(lifetimeDefinition.Lifetime, () =>
      {
        // Removing the item raises CollectionChanged, which saves settings without this row.
        // Terminating afterwards unhooks the item's PropertyChanged and this removal subscription.
        DeploymentItems.Remove(item);
        lifetimeDefinition.Terminate();
      });
      DeploymentItems.Add(item);
    }

    private void OnDeploymentItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
    {
      UpdateDeploymentItemsSettings();
    }

    private void OnDeploymentItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      UpdateDeploymentItemsSettings();
    }

    private void UpdateDeploymentItemsSettings()
    {
      var updatedDeploymentItems = new Dictionary<int, RemoteCoverageServerDeploymentItem>();
      foreach (var item in DeploymentItems)
      {
        // Rows with no path, such as the blank starter row, are left out of the saved settings.
        if (string.IsNullOrEmpty(item.SourcePath))
          continue;

        var sourceDirectoryPath = FileSystemPath.TryParse(item.SourcePath);
        // The dictionary is keyed by item id, so the saved entries keep the ids that were assigned
        // when the rows were added.
        updatedDeploymentItems[item.Id] = new RemoteCoverageServerDeploymentItem { SourceDirectoryPath = sourceDirectoryPath };
      }

      RemoteCoverageSettingsHelper.UpdateDeploymentItems(mySettingsStore, updatedDeploymentItems);
    }
  }
}
