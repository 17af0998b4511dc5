/*
 * Edits the indexed JsonFeaturesSettingsKey entries as a list of FeatureInfo rows and writes each
 * change straight back to settings. The constructor reads every stored indexed entry and wraps
 * each one in a FeatureInfo. Each row gets the same known-schema list, and the view subscribes to
 * each row's PropertyChanged. Edits to the tracked properties, new rows from Add and Space-key
 * toggles all reach SaveOneItem. SaveOneItem creates the indexed key under the row's Id and writes
 * all six values. Remove deletes the selected row's stored entry before dropping the row, and both
 * commands run through a reentrancy guard that may queue them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.Options;
using JetBrains.Diagnostics;
using JetBrains.MelbeTra.Feature.Services.JavaScript.OptionPages.JsonFeatureSelector;
using JetBrains.MelbeTra.Psi.JavaScript.Services.Json;
using JetBrains.Threading;
using JetBrains.UI.Icons;
using JetBrains.Util;
using Key = System.Windows.Input.Key;

namespace JetBrains.PsiFeatures.Web.UIInteractive.OptionPages.JavaScript.JsonFeatureSelector
{
  public partial class JsonFeatureSelectorOptionsView : INotifyPropertyChanged
  {
    [NotNull] [UsedImplicitly] public IconId AddIconId { get; }
    [NotNull] [UsedImplicitly] public IconId RemoveIconId { get; }

    [NotNull]
    public ObservableCollection<FeatureInfo> Infos { get; private set; }


    [CanBeNull]
    public FeatureInfo Selected
    {
      get { return mySelected; }
      // Besides notifying bindings, re-evaluates Remove, which can execute only while a row is
      // selected.
      set
      {
        mySelected = value;
        OnPropertyChanged();
        Remove.RaiseCanExecuteChanged();
      }
    }

    [NotNull]
    public DelegateCommand Add { get; }

    [NotNull]
    public DelegateCommand Remove { get; }

    private readonly OptionsSettingsSmartContext mySettings;
    private readonly ISettingsOptimization mySettingsOptimization;
    private FeatureInfo mySelected;
    /// <summary>
    /// Starts with a "[none]" item, followed by one item per schema the schema manager reports.
    /// </summary>
    private readonly List<FeatureInfo.SchemaListItem> myKnownSchemas;
    /// <summary>
    /// The key whose index is a row's Id string; every create, set and delete in this view goes
    /// through it.
    /// </summary>
    private readonly SettingsIndexedKey mySettingsIndexedKey;

    public JsonFeatureSelectorOptionsView([NotNull] OptionsSettingsSmartContext settings, [NotNull] ISettingsOptimization settingsOptimization, [NotNull] IJsonSchemaManager schemaManager)
    {
      mySettings = settings;
      mySettingsOptimization = settingsOptimization;
      // Each pair's First is the stored index, which Save compares with row Ids, and its Second
      // carries the stored values used to build a row.
      var indexedKeys = settings.EnumIndexedKeys<string, JsonFeaturesSettingsKey>(null, settingsOptimization);

      mySettingsIndexedKey = (SettingsIndexedKey) mySettings.Schema.GetKey<JsonFeaturesSettingsKey>();

      myKnownSchemas = schemaManager.GetKnownSchemas().Select(s => new FeatureInfo.SchemaListItem(s)).ToList();
      myKnownSchemas.Insert(0, new FeatureInfo.SchemaListItem("[none]"));

      var elements = indexedKeys.Select(c =>
      {
        var info = new FeatureInfo(c.Second.Id, c.Second.IsEnabled, c.Second.FileMask, c.Second.Schema, c.Second.PathMask, c.Second.FeatureId, myKnownSchemas);
        // Subscribing here means any tracked edit to a loaded row is saved at once.
        info.PropertyChanged += OnSourcePropertyChanged;
        return info;
      }).ToList();

      Infos = new ObservableCollection<FeatureInfo>(elements);

      Add = new DelegateCommand(OnAddGuarded);
      Remove = new DelegateCommand(OnRemoveGuarded, () => Selected != null);

      AddIconId = CommonThemedIcons.Create.Id;
      RemoveIconId = CommonThemedIcons.Remove.Id;

      // Runs after every bound property is assigned, because only Selected raises PropertyChanged
      // and later assignments would not reach bindings.
      InitializeComponent();
    }

    private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      if (!(sender is FeatureInfo info)) return;
      // Only these five property names trigger a save; any other name is ignored.
      if (string.Equals(args.PropertyName, "IsEnabled")
          || string.Equals(args.PropertyName, "FileMask")
          || string.Equals(args.PropertyName, "Schema")
          || string.Equals(args.PropertyName, "PathMask")
          || string.Equals(args.PropertyName, "FeatureId"))
        SaveOneItem(mySettingsIndexedKey, info);
    }
    private void OnAddGuarded()
    {
      // Passes OnAdd to the reentrancy guard under "JsonFeatureAdd", so it may run now or later.
      ReentrancyGuard.Current.ExecuteOrQueue("JsonFeatureAdd", OnAdd);
    }

    private void OnAdd()
    {
      // A fresh GUID Id gives the row its own indexed entry. The row starts disabled with empty
      // masks, schema and feature id, and is saved right away so it persists even if never edited.
      var info = new FeatureInfo(System.Guid.NewGuid().ToString(), false, string.Empty, string.Empty, string.Empty, string.Empty, myKnownSchemas);
      info.PropertyChanged += OnSourcePropertyChanged;
      Infos.Add(info);

      SaveOneItem(mySettingsIndexedKey, info);
    }

    /// <summary>
    /// Returns the removed position, or -1 when the row is not in Infos. It unsubscribes first so
    /// that the detached row triggers no further saves.
    /// </summary>
    private int RemoveInfo(FeatureInfo source)
    {
      var index = Infos.IndexOf(source);
      if (index == -1) return index;

      source.PropertyChanged -= OnSourcePropertyChanged;
      Infos.RemoveAt(index);
      return index;
    }

    private void OnRemoveGuarded()
    {
      ReentrancyGuard.Current.ExecuteOrQueue("JsonFeatureRemove", OnRemove);
    }

    private void OnRemove()
    {
      // The queued call can run after the selection has been cleared, so the check is repeated
      // here.
      if (Selected == null) return;
      DeleteOneItem(Selected.Id);
      RemoveInfo(Selected);
    }

    /// <summary>
    /// Writes every row, then deletes any stored entry whose index matches no current row Id. For
    /// example, with rows A and B and stored entries A, B and C, only C is deleted.
    /// </summary>
    private void Save()
    {
      var existingPatterns = new HashSet<string>();

      foreach (var info in Infos)
      {
        existingPatterns.Add(info.Id);
        SaveOneItem(mySettingsIndexedKey, info);
      }

      foreach (var indexedKey in mySettings.EnumIndexedKeys<string, JsonFeaturesSettingsKey>(null, mySettingsOptimization))
      {
        if (!existingPatterns.Contains(indexedKey.First))
          DeleteOneItem(indexedKey.First);
      }
    }

    private void DeleteOneItem(string id)
    {
      // The dictionary maps the indexed key to the Id string that picks out the single entry to
      // delete.
      mySettings.DeleteIndexedKey(mySettingsIndexedKey, new Dictionary<SettingsKey, object>
      {
        {mySettingsIndexedKey, id}
      });
    }

    private void SaveOneItem(SettingsIndexedKey patternKey, FeatureInfo info)
    {
      var indexes = new Dictionary<SettingsKey, object>
      {
        {patternKey, info.Id}
      };

      // The entry for this Id is created first, and all six values are then written under the same
      // index dictionary.
      mySettings.CreateIndexedKey(patternKey, indexes);

      mySettings.SetValue((JsonFeaturesSettingsKey k) => k.IsEnabled, info.IsEnabled, indexes);
      mySettings.SetValue((JsonFeaturesSettingsKey k) => k.FeatureId, info.FeatureId, indexes);
      mySettings.SetValue((JsonFeaturesSettingsKey k) => k.Id, info.Id, indexes);
      mySettings.SetValue((JsonFeaturesSettingsKey k) => k.FileMask, info.FileMask, indexes);
      mySettings.SetValue((JsonFeaturesSettingsKey k) => k.PathMask, info.PathMask, indexes);
      mySettings.SetValue((JsonFeaturesSettingsKey k) => k.Schema, info.Schema, indexes);
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs args)
    {
      // Any key other than Space is left alone.
      if (args.Key != Key.Space) return;
      if (!(((FrameworkElement) sender).DataContext is FeatureInfo info)) return;
      // Toggles the row bound to the element that got the key, then Save rewrites all rows and
      // prunes stale entries.
      info.IsEnabled = !info.IsEnabled;
      Save();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// On every text change, pushes the TextBox text to its bound source right away, so edits reach
    /// the FeatureInfo and settings without waiting for focus to leave. It returns silently for a
    /// non-TextBox sender or an unbound Text.
    /// </summary>
    private void ProperlyUpdateBindingOnFocusLost(object sender, TextChangedEventArgs e)
    {
      if (!(sender is TextBox textBox)) return;
      var expression = textBox.GetBindingExpression(TextBox.TextProperty);
      if (expression == null) return;
      expression.UpdateSource();
    }
  }
}
