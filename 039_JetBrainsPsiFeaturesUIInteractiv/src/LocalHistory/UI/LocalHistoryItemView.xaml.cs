/*
 * Renders one local history entry: its display name with optional search highlighting, a relative
 * timestamp and an affected-file count, all exposed to bindings through property change
 * notifications. While loaded, the view follows the item's own PropertyChanged events and
 * refreshes these texts on every change. A double-click runs the configured default action.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  public partial class LocalHistoryItemView : UserControl, System.ComponentModel.INotifyPropertyChanged
  {
    public LocalHistoryItemView(ILocalHistoryItem item, ILocalHistoryManager localHistoryManager,
      ILocalHistoryDisplay display, [CanBeNull] string highlightFilter)
    {
      Logger.Assert(item != null, "item != null");
      Item = item;
      HistoryManager = localHistoryManager;
      Display = display;
      Commands = new ItemCommands(item, localHistoryManager);
      InitializeComponent();
      UpdateDisplayText(highlightFilter);

      // Raises notifications for the two computed texts and rebuilds the highlighted name, always
      // using the filter given at construction.
      System.ComponentModel.PropertyChangedEventHandler itemChanged = (sender, args) =>
        {
          OnPropertyChanged("TimeStampText");
          OnPropertyChanged("AffectedFilesText");
          UpdateDisplayText(highlightFilter);
        };
      Item.PropertyChanged += itemChanged;
      // Removing the handler before adding it keeps a single subscription, both after the
      // constructor's subscription and when Loaded fires more than once. The direct call then
      // picks up any changes made while the view was unloaded.
      Loaded += (sender, args) =>
        {
          Item.PropertyChanged -= itemChanged;
          Item.PropertyChanged += itemChanged;
          itemChanged(Item, null);
        };
      Unloaded += (sender, args) => Item.PropertyChanged -= itemChanged;

      // MelbeTra disable once ConvertToLambdaExpression
      MouseDoubleClick += (sender, args) =>
        {
          // The setting holds an action name, which is matched against the actions available for
          // this item; if no action has that name, nothing happens.
          var defaultAction = localHistoryManager.SettingsStore.GetValue((LocalHistorySettingsKey key) => key.DefaultAction);
          var actionManager = localHistoryManager.Solution.GetComponent<LocalHistoryActionManager>();
          var action = actionManager.GetAvailableActions(Item).FirstOrDefault(a => a.Name == defaultAction);

          if (action == null)
            return;

          action.Execute(Item, localHistoryManager);
        };
    }

    /// <summary>
    /// TimeStampText depends on the current time, so callers invoke this to make bindings read it
    /// again; nothing here raises it on a timer.
    /// </summary>
    public void UpdateTimestampText()
    {
      OnPropertyChanged("TimeStampText");
    }

    public ItemCommands Commands { get; private set; }

    /// <summary>
    /// Splits the name into bold runs and highlights each occurrence of the filter. Matching uses
    /// ordinal comparison on a lowercased copy, so the filter must already be lowercase, while
    /// substrings are cut from the original to keep its casing. For example, name "FooBar" with
    /// filter "bar" matches at 3, giving a plain "Foo" and a highlighted "Bar"; copyFrom then
    /// becomes 6 and the loop ends.
    /// </summary>
    private void UpdateDisplayText(string highlightFilter)
    {
      DisplayNameBox.Inlines.Clear();

      var originalText = Item.DisplayName.Text;

      if (string.IsNullOrEmpty(highlightFilter))
      {
        DisplayNameBox.Inlines.Add(new Bold(new Run(originalText) { Foreground = Display.TextBrush }));
        return;
      }

      var lookleftText = originalText.ToLowerInvariant();
      int copyFrom = 0;
      while (copyFrom < originalText.Length)
      {
        var matchStart = lookleftText.IndexOf(highlightFilter, copyFrom, StringComparison.Ordinal);
        
        if (matchStart != -1)
        {
          //Not empty before
          if (matchStart > copyFrom)
          {
            DisplayNameBox.Inlines.Add(new Bold(new Run(originalText.Substring(copyFrom, matchStart-copyFrom)) { Foreground = Display.TextBrush }));
          }
          DisplayNameBox.Inlines.Add(new Bold(new Run(originalText.Substring(matchStart, highlightFilter.Length)) { Foreground = Display.SearchHighlightForegroundBrush, Background = Display.SearchHighlightBackgroundBrush }));
          // Moves past the match, so occurrences never overlap and the loop always advances.
          copyFrom = matchStart + highlightFilter.Length;
        }
        else
        {
          DisplayNameBox.Inlines.Add(new Bold(new Run(originalText.Substring(copyFrom)) { Foreground = Display.TextBrush }));
          copyFrom = originalText.Length;
        }
      }
    }

    public ILocalHistoryManager HistoryManager { get; private set; }

    public ILocalHistoryDisplay Display { get; private set; }

    public ILocalHistoryItem Item { get; private set; }

    public string TimeStampText
    {
      get
      {
        // A timestamp in the future gives a negative span, which falls into the first case.
        var span = DateTime.Now - Item.TimeStamp;

        if (span < TimeSpan.FromMinutes(1))
        {
          return "Moments ago";
        }

        // Whole units are floored: 90 seconds gives "1 minute ago" and 150 minutes gives "2 hours
        // ago". A span of a day or more shows the absolute time and date.
        if (span < TimeSpan.FromHours(1))
        {
          var minutes = Convert.ToInt32(Math.Floor(span.TotalMinutes));

          return minutes + " minute" + (minutes > 1 ? "s" : string.Empty) + " ago";
        }

        if (span < TimeSpan.FromHours(24))
        {
          var hours = Convert.ToInt32(Math.Floor(span.TotalHours));

          return hours + " hour" + (hours > 1 ? "s" : string.Empty) + " ago";
        }

        return Item.TimeStamp.ToString("HH:mm:ss dd.MM.yyyy");
      }
    }

    public string AffectedFilesText
    {
      get
      {
        var filesAffected = Item.FilesAffected;
        // A count of 3 gives "3 files" and a count of 1 gives "1 file".
        return string.Format("{0} file{1}", filesAffected, filesAffected > 1 ? "s" : string.Empty);
      }
    }

    public string DisplayText
    {
      get { return Item.DisplayName.Text; }
    }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
  }
}
