/*
 * Code-behind for a WPF settings panel. Its Enter and Tab action properties are bound to two
 * scalar settings entries through the options smart context. The panel also lists a sequence of
 * per-language completing-character settings. Each lookup insert type is shown as a display
 * string, "Inserts" or "Replaces", and the string setters convert a chosen string back. A change
 * to either property raises PropertyChanged under that property's name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Options;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Lookup;
using JetBrains.MelbeTra.Features.Intellisense.Options;
using JetBrains.UI.CrossFramework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intellisense.Options
{
  public partial class CompletingCharactersSettingsControl : INotifyPropertyChanged
  {
    private readonly IEnumerable<IntelliSenseCompletingCharactersPage.SpecificIntellisenseSetting> mySettings;

    public CompletingCharactersSettingsControl(Lifetime lifetime,
      IEnumerable<IntelliSenseCompletingCharactersPage.SpecificIntellisenseSetting> settings,
      SettingsScalarEntry enterKeyActionEntry,
      SettingsScalarEntry tabKeyActionEntry,
      OptionsSettingsSmartContext settingsContext)
    {
      mySettings = settings;
      // Each property is created, subscribed and bound before InitializeComponent, so it already
      // exists when the XAML elements are built. The binding links the property value to the
      // settings entry for the given lifetime.
      EnterAction = new Property<LookupItemInsertType>(lifetime, "SpecificIntellisenseSetting.EnterAction");
      EnterAction.Change.Advise(lifetime, () => OnPropertyChanged("EnterAction"));
      settingsContext.SetBinding(lifetime, enterKeyActionEntry, EnterAction);
      TabAction = new Property<LookupItemInsertType>(lifetime, "SpecificIntellisenseSetting.TabAction");
      TabAction.Change.Advise(lifetime, () => OnPropertyChanged("TabAction"));
      settingsContext.SetBinding(lifetime, tabKeyActionEntry, TabAction);
      InitializeComponent();
      // Each element of the settings sequence becomes one item of MainPanel.
      MainPanel.ItemsSource = mySettings;
    }

    public IProperty<LookupItemInsertType> EnterAction { get; set; }
    public IProperty<LookupItemInsertType> TabAction { get; set; }

    /// <summary>
    /// Reads and writes go through the conversion pair below. For example, setting "Replaces"
    /// stores LookupItemInsertType.Replace.
    /// </summary>
    public string EnterActionString
    {
      get { return KeyActionToString(EnterAction.Value); }
      set { EnterAction.Value = ToKeyAction(value); }
    }

    public string TabActionString
    {
      get { return KeyActionToString(TabAction.Value); }
      set { TabAction.Value = ToKeyAction(value); }
    }

    /// <summary>
    /// Yields exactly "Inserts" and then "Replaces", the only values that ToKeyAction accepts.
    /// </summary>
    public IEnumerable<string> AllEnumValues =>
      new[] {LookupItemInsertType.Insert, LookupItemInsertType.Replace}.Select(KeyActionToString);

    /// <summary>
    /// Any string other than the two display strings throws ArgumentOutOfRangeException, including
    /// null.
    /// </summary>
    private LookupItemInsertType ToKeyAction(string item)
    {
      switch (item)
      {
        case "Inserts":
          return LookupItemInsertType.Insert;
        case "Replaces":
          return LookupItemInsertType.Replace;
        default:
          throw new ArgumentOutOfRangeException("item");
      }
    }

    /// <summary>
    /// Any insert type other than Insert or Replace throws, so a stored value outside those two
    /// makes the getters above fail.
    /// </summary>
    private string KeyActionToString(LookupItemInsertType action)
    {
      switch (action)
      {
        case LookupItemInsertType.Insert: return "Inserts";
        case LookupItemInsertType.Replace: return "Replaces";
        default:
          throw new ArgumentOutOfRangeException("action");
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged(string propertyName)
    {
      var handler = PropertyChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
