// Stand-in for the platform's options page that lists its headers and options one under another (the options dialog
// that shows them is the host's).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Options.OptionsDialog
{
  public abstract class SimpleOptionsPage
  {
    private readonly OptionsSettingsSmartContext mySettings;
    private readonly Dictionary<string, Action<object>> myEntries = new Dictionary<string, Action<object>>();

    protected SimpleOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
    {
      mySettings = optionsSettingsSmartContext;
    }

    /// <summary>The page's lines, headers and options, in the order added.</summary>
    public List<string> Lines { get; } = new List<string>();

    protected void AddHeader(string text) => Lines.Add(text);

    /// <summary>A check box of the settings entry that the expression names.</summary>
    protected void AddBoolOption<TKey>(Expression<Func<TKey, bool>> entry, string text)
    {
      Lines.Add(text);
      if (text != null)
        myEntries[text] = value => mySettings.SetValue(entry, (bool) value);
    }

    /// <summary>What the options dialog does as the user sets the option of the text: the value is written to the settings
    /// entry that the option edits.</summary>
    public void SetOption(string text, object value) => myEntries[text](value);

    /// <summary>Radio buttons of the settings entry that the expression names, one per point (a null one is none), under
    /// the caption.</summary>
    protected void AddRadioOption<TKey, TValue>(Expression<Func<TKey, TValue>> entry, string caption, string toolTip,
      params SimpleOptions.ViewModel.RadioOptionPoint[] points) => Lines.Add(caption);
  }
}
