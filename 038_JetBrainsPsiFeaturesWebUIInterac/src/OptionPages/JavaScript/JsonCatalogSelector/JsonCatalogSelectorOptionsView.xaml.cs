/*
 * A WPF options page that lets the user keep an ordered list of JSON schema catalog sources, each
 * with a URL or path, an enabled flag and a priority. The constructor reads the indexed catalog
 * settings, sorts them by priority and wraps each one in a CatalogItemViewModel bound to the list.
 * The add, edit, remove and move commands run through the reentrancy guard, and add and edit
 * collect input through JsonSchemaSelectionDialog. After every change, Save rewrites all settings
 * entries from the list order and clears the schema manager caches. JsonCatalogSelectorAdaptedView
 * builds this view from the page's view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion;
using JetBrains.MelbeTra.Feature.Services.JavaScript.OptionPages;
using JetBrains.MelbeTra.Feature.Services.JavaScript.OptionPages.JsonCatalogSelector;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.TreeListView;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.Options;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi.JavaScript.Impl.Services.Json.Schema;
using JetBrains.MelbeTra.Psi.JavaScript.Impl.Services.Json.Schema.SchemaStore;
using JetBrains.MelbeTra.Psi.JavaScript.Services.Json;
using JetBrains.Threading;
using JetBrains.UI.Extensions;
using JetBrains.UI.Icons;
using System.Windows;
using JetBrains.UI.SrcView.Automation;
using JetBrains.Util.Threading.Tasks;
using JetBrains.Application.UI.Help;
using JetBrains.UI.CrossFramework;
using Microsoft.Win32;

namespace JetBrains.PsiFeatures.Web.UIInteractive.OptionPages.JavaScript.JsonCatalogSelector 
{
  using CatalogItemViewModel = global::JetBrains.MelbeTra.Feature.Services.JavaScript.OptionPages.JsonCatalogSelector.CatalogItemViewModel;

  public partial class JsonCatalogSelectorOptionsView : System.Windows.Controls.UserControl, System.ComponentModel.INotifyPropertyChanged
  {
    /// <summary>
    /// The settings context read in the constructor and fully rewritten by Save after every change.
    /// </summary>
    private readonly OptionsSettingsSmartContext mySettings;
    private readonly ISettingsOptimization mySettingsOptimization;
    private readonly IJsonSchemaManager mySchemaManager;
    private readonly HelpSystem myHelpSystem;
    private readonly IShellLocks myLocks;
    private readonly Lifetime myLifetime;
    private readonly IUIApplication myEnvironment;
    /// <summary>
    /// Backing field for Selected; assign through the property so that command availability
    /// refreshes.
    /// </summary>
    private CatalogItemViewModel mySelected;
    /// <summary>
    /// Priority for the next new source; ShowSchemaCatalogEditorDialog takes it and increments it
    /// before the dialog opens, so a cancelled add still uses up a value.
    /// </summary>
    private int myNextPriority;

    public JsonCatalogSelectorOptionsView(OptionsSettingsSmartContext settings, ISettingsOptimization settingsOptimization, IJsonSchemaManager schemaManager, HelpSystem helpSystem, IShellLocks locks, Lifetime lifetime, IUIApplication environment) {
      this.mySettings = settings;
      this.mySettingsOptimization = settingsOptimization;
      this.mySchemaManager = schemaManager;
      this.myHelpSystem = helpSystem;
      this.myLocks = locks;
      this.myLifetime = lifetime;
      this.myEnvironment = environment;
      // Each pair holds the stored index (First) and the key values (Second); the list is ordered
      // by priority, not by stored index.
      var infos = settings.EnumIndexedKeys<int, SchemaCatalogSettingsKey>(null, settingsOptimization).OrderBy(c => c.Second.Priority)
        .Select(c =>
        {
          var catalogItemViewModel = new CatalogItemViewModel(new CatalogInfo(c.Second.Url, c.Second.Enabled, c.Second.Priority));
          catalogItemViewModel.PropertyChanged += OnSourcePropertyChanged;
          return catalogItemViewModel;
        })
        .ToList();
      // The next priority starts at the count and is raised past any stored priority not below it. For
      // example, stored priorities 0, 5 and 2 give a count of 3, then 6, so a new source gets 6.
      myNextPriority = infos.Count;
      foreach (var info in infos)
      {
        if (info.CatalogInfo.Priority >= myNextPriority)
          myNextPriority = info.CatalogInfo.Priority + 1;
      }

      Infos = new ObservableCollection<CatalogItemViewModel>(infos);
      Add = new DelegateCommand(OnAddGuarded);
      // Edit and Remove stay disabled while the selected item's Source equals the SchemaStore
      // catalog URL.
      Edit = new DelegateCommand(OnEditGuarded, () => Selected != null && !Equals(Selected.Source, JsonSchemaManager.SchemaStoreCatalogUrl));
      Remove = new DelegateCommand(OnRemoveGuarded, () => Selected != null && !Equals(Selected.Source, JsonSchemaManager.SchemaStoreCatalogUrl));
      // MoveUp is disabled on the first item and MoveDown on the last, which matches the index
      // checks in OnMoveUp and OnMoveDown.
      MoveUp = new DelegateCommand(OnMoveUpGuarded, () => Selected != null && !Equals(Selected, Infos.First()));
      MoveDown = new DelegateCommand(OnMoveDownGuarded, () => Selected != null && !Equals(Selected, Infos.Last()));

      AddIconId = CommonThemedIcons.Create.Id;
      EditIconId = CommonThemedIcons.Edit.Id;
      RemoveIconId = CommonThemedIcons.Remove.Id;
      MoveUpIconId = CommonThemedIcons.Up.Id;
      MoveDownIconId = CommonThemedIcons.Down.Id;

      // Icons, commands and Infos are set before this call because these properties raise no
      // change notification, so XAML bindings must find them already assigned.
      InitializeComponent();
    }

    [UsedImplicitly] public IconId AddIconId { get; }
    [UsedImplicitly] public IconId EditIconId { get; }
    [UsedImplicitly] public IconId RemoveIconId { get; }
    [UsedImplicitly] public IconId MoveUpIconId { get; }
    [UsedImplicitly] public IconId MoveDownIconId { get; }
    [UsedImplicitly] public ObservableCollection<CatalogItemViewModel> Infos { get; private set; }

    [UsedImplicitly]
    public CatalogItemViewModel Selected
    {
      get => mySelected;
      // The setter notifies and re-queries the four selection-dependent commands on every
      // assignment, even when the value is unchanged; Add has no predicate.
      set
      {
        mySelected = value;
        OnPropertyChanged(nameof(Selected));
        Edit.RaiseCanExecuteChanged();
        Remove.RaiseCanExecuteChanged();
        MoveUp.RaiseCanExecuteChanged();
        MoveDown.RaiseCanExecuteChanged();
      }
    }

    [UsedImplicitly] public DelegateCommand Add { get; }
    [UsedImplicitly] public DelegateCommand Edit { get; }
    [UsedImplicitly] public DelegateCommand Remove { get; }
    [UsedImplicitly] public DelegateCommand MoveUp { get; }
    [UsedImplicitly] public DelegateCommand MoveDown { get; }
    
    
    private CatalogItemViewModel CreateCatalogItemViewModel(CatalogInfo source)
    {
      var catalogItemViewModel = new CatalogItemViewModel(source);
      catalogItemViewModel.PropertyChanged += OnSourcePropertyChanged;
      return catalogItemViewModel;
    }

    /// <summary>
    /// Only IsChecked changes from item view models trigger a save; other property changes are
    /// ignored.
    /// </summary>
    private void OnSourcePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
    {
      if (args.PropertyName != "IsChecked")
        return;
      
      if (!(sender is CatalogItemViewModel))
        return;
      
      Save();
    }

    /// <summary>
    /// Every command handler is wrapped like this, each under its own name, so the dialog and list
    /// changes run through ReentrancyGuard.Current.
    /// </summary>
    private void OnAddGuarded() => ReentrancyGuard.Current.ExecuteOrQueue("JsonCatalogItemAdd", OnAdd);

    /// <summary>
    /// A cancelled dialog returns null and leaves the list untouched; an accepted source is
    /// appended at the end.
    /// </summary>
    private void OnAdd()
    {
      var catalogInfo = ShowSchemaCatalogEditorDialog();
      if (catalogInfo == null) 
        return;
      
      Infos.Add(CreateCatalogItemViewModel(catalogInfo));
      Save();
    }

    private void OnEditGuarded() => ReentrancyGuard.Current.ExecuteOrQueue("JsonCatalogItemEdit", OnEdit);

    /// <summary>
    /// The dialog works on a copy of the selected CatalogInfo, so cancelling leaves the original
    /// unchanged. An accepted edit replaces the old view model at the same index and selects the
    /// new one.
    /// </summary>
    private void OnEdit()
    {
      if (Selected == null) 
        return;
      
      var catalogInfo = ShowSchemaCatalogEditorDialog(Selected.CatalogInfo);
      if (catalogInfo == null) 
        return;
      
      int index = RemoveInfo(Selected);
      if (index == -1) 
        return;
      
      Infos.Insert(index, CreateCatalogItemViewModel(catalogInfo));
      Selected = Infos[index];
      Save();
    }

    /// <summary>
    /// Returns the removed position, or -1 if the item is not in the list. The handler is detached
    /// so that a removed view model can no longer trigger Save.
    /// </summary>
    private int RemoveInfo(CatalogItemViewModel source)
    {
      int index = Infos.IndexOf(source);
      if (index == -1) 
        return index;
      
      source.PropertyChanged -= OnSourcePropertyChanged;
      Infos.RemoveAt(index);
      return index;
    }

    private void OnRemoveGuarded() => ReentrancyGuard.Current.ExecuteOrQueue("JsonCatalogItemRemove", OnRemove);

    /// <summary>
    /// Save afterwards packs the remaining items into indices 0 to n-1 and deletes the leftover
    /// last slot.
    /// </summary>
    private void OnRemove()
    {
      if (Selected == null) 
        return;
      
      RemoveInfo(Selected);
      Save();
    }

    private void OnMoveUpGuarded() => ReentrancyGuard.Current.ExecuteOrQueue("JsonCatalogItemMoveUp", OnMoveUp);

    private void OnMoveUp()
    {
      if (Selected == null) 
        return;
      
      // An index of 0 or less covers both the first item and an item that is not in the list.
      var index = Infos.IndexOf(Selected);
      if (index <= 0) 
        return;
      
      var item = Selected;
      // Example: A (priority 0) at position 0 and B (priority 1) at position 1; moving B up gives
      // B priority 0 at position 0 and A priority 1 at position 1.
      var neighbour = Infos[index - 1];
      Infos.RemoveAt(index);
      // The item swaps places and priorities with its neighbour. The list position still decides
      // the saved slot.
      (item.CatalogInfo.Priority, neighbour.CatalogInfo.Priority) = (neighbour.CatalogInfo.Priority, item.CatalogInfo.Priority);
      Infos.Insert(index - 1, item);

      // Selected is assigned again after reinsertion so the view is notified and MoveUp and
      // MoveDown are re-evaluated for the new position.
      Selected = item;
      Save();
    }

    private void OnMoveDownGuarded() => ReentrancyGuard.Current.ExecuteOrQueue("JsonCatalogItemMoveDown", OnMoveDown);

    private void OnMoveDown()
    {
      if (Selected == null) 
        return;
      
      var index = Infos.IndexOf(Selected);
      if (index >= Infos.Count - 1) 
        return;
      
      var item = Selected;
      var neighbour = Infos[index + 1];
      Infos.RemoveAt(index);
      (item.CatalogInfo.Priority, neighbour.CatalogInfo.Priority) = (neighbour.CatalogInfo.Priority, item.CatalogInfo.Priority);
      Infos.Insert(index + 1, item);

      Selected = item;
      Save();
    }

    private CatalogInfo ShowSchemaCatalogEditorDialog(CatalogInfo info = null)
    {
      // An edit copies the existing values. A new entry starts with an empty source, enabled, and
      // the next priority; for example, if myNextPriority is 6, the entry gets 6 and the field
      // becomes 7.
      var value = info != null ? new CatalogInfo(info.Source, info.IsEnabled, info.Priority) : new CatalogInfo(string.Empty, true, myNextPriority++);
      // Owner is the window that hosts this control, so the dialog opens modal over it.
      var dialog = new JsonSchemaSelectionDialog(value, myHelpSystem, myLocks, myLifetime, myEnvironment) { Owner = Window.GetWindow(this) };
      // ShowDialog returns a nullable bool; only an explicit true counts as accepted, and anything
      // else yields null.
      if (dialog.ShowDialog() != true) 
        return null;
      
      return dialog.Info;
    }

    private void Save()
    {
      SettingsIndexedKey key = (SettingsIndexedKey) mySettings.Schema.GetKey<SchemaCatalogSettingsKey>();
      int index = 0;
      // Each item is written under the index equal to its list position, overwriting whatever was
      // stored there.
      foreach (var item in Infos)
      {
        var dictionary = new Dictionary<SettingsKey, object>{{key, index}};
        mySettings.CreateIndexedKey(key, dictionary);
        mySettings.SetValue((SchemaCatalogSettingsKey k) => k.Enabled, item.CatalogInfo.IsEnabled, dictionary);
        mySettings.SetValue((SchemaCatalogSettingsKey k) => k.Priority, item.CatalogInfo.Priority, dictionary);
        mySettings.SetValue((SchemaCatalogSettingsKey k) => k.Url, item.CatalogInfo.Source, dictionary);
        index++;
      }

      // Removes stored indices at or past the item count. Example: with five stored entries and
      // three items, indices 0 to 2 are rewritten and 3 and 4 are deleted.
      foreach (var pair in mySettings.EnumIndexedKeys<int, SchemaCatalogSettingsKey>(null, mySettingsOptimization))
      {
        if (pair.First >= index)
          mySettings.DeleteIndexedKey(key, new Dictionary<SettingsKey, object>{{key, pair.First}});
      }

      // Clears the schema manager caches so that the changed catalog list is used from now on.
      mySchemaManager.FlushCaches();
    }

    private void OnMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs args) => OnEditGuarded();

    private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs args)
    {
      if (args.Key != System.Windows.Input.Key.Space) 
        return;
      // Space toggles IsEnabled only when the element's DataContext is a CatalogInfo; other keys
      // and other contexts do nothing, and the key event is not marked handled.
      if (((FrameworkElement) sender).DataContext is not CatalogInfo source)
        return;
      
      source.IsEnabled = !source.IsEnabled;
      Save();
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
  }

  public partial class JsonSchemaSelectionDialog : System.Windows.Window
  {
    /// <summary>
    /// The CatalogInfo passed in is changed in place through CatalogPath and returned as Info, so
    /// the caller must pass a copy if cancelling must leave its data unchanged.
    /// </summary>
    private readonly CatalogInfo myInfo;
    private readonly HelpSystem myHelpSystem;
    private readonly IShellLocks myLocks;
    private readonly Lifetime myLifetime;
    
    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
    }
    
    public JsonSchemaSelectionDialog(CatalogInfo info, HelpSystem helpSystem, IShellLocks locks, Lifetime lifetime, IUIApplication environment)
    {
      this.myInfo = info;
      this.myHelpSystem = helpSystem;
      this.myLocks = locks;
      this.myLifetime = lifetime;

      WindowStyles.SetCanMaximize(this, false);
      WindowStyles.SetCanMinimize(this, false);
      WindowStyles.SetHasHelpButton(this, true);
      WindowStyles.AddHelpRequestedHandler(this, OnContextHelp);
      InitializeComponent();

      // PathBox exists only after InitializeComponent, so the initial text is set here.
      PathBox.Text = CatalogPath;
      Icon = environment.WindowBranding.WindowIcon.Value.ToAvalonImageSource();
    }
    
    private void OnContextHelp(object sender, RoutedEventArgs routedEventArgs)
    {
      // Help is shown through the shell locks' ExecuteOrQueue, using the options page's help id.
      myLocks.ExecuteOrQueue(
        "JsonSchemaSelectionDialog.ShowHelp", 
        () => myHelpSystem.ShowProductHelp(JsonCatalogSelectorOptionsPage.OptionsPageHelpId, "")
      );
    }

    public string CatalogPath
    {
      get => myInfo.Source;
      set => myInfo.Source = value;
    }
    
    public CatalogInfo Info => myInfo;

    /// <summary>
    /// The chosen file updates both the stored path and the text box, so the two stay in agreement.
    /// </summary>
    private void OnSelectFile(object sender, RoutedEventArgs e)
    {
      var dialog = new OpenFileDialog()
      {
        Filter = "JSON files (*.json)|*.json|All files (*.*)|*.*"
      };
      if (dialog.ShowDialog(this) != true) 
        return;
      
      CatalogPath = dialog.FileName;
      PathBox.Text = dialog.FileName;
    }

    /// <summary>
    /// The typed text is copied into the CatalogInfo without any validation, so Info returns
    /// whatever is in the box when OK is pressed.
    /// </summary>
    private void OnOk(object sender, RoutedEventArgs e)
    {
      DialogResult = true;
      CatalogPath = PathBox.Text;
      Close();
    }
  }

  [ViewAttribute(ViewKind.Custom)]
  public class JsonCatalogSelectorAdaptedView : ViewControl<JsonCatalogSelectorOptionsViewModel>
  {
    /// <summary>
    /// Builds a new options view each time from the services and Lifetime that the view model
    /// carries.
    /// </summary>
    protected override UIElement OnRenderView(Lifetime lifetime, JsonCatalogSelectorOptionsViewModel automation)
    {
      return new JsonCatalogSelectorOptionsView(automation.Settings, automation.SettingsOptimization, automation.SchemaManager, automation.HelpSystem, automation.Locks, automation.Lifetime, automation.Environment);
    }
  }
}
