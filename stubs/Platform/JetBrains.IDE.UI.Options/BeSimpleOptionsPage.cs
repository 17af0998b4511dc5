// Stand-in for the platform's simple options page of the options dialog.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Lifetimes;

namespace JetBrains.IDE.UI.Options
{
  /// <summary>A page that lists its options one under another; it keeps the lines added in order (the dialog that
  /// shows them is the host's).</summary>
  public abstract class BeSimpleOptionsPage
  {
    public const string PID = "BeSimpleOptionsPage";

    protected BeSimpleOptionsPage(Lifetime lifetime, OptionsPageContext context, OptionsSettingsSmartContext settings, bool reloadSettingsOnlyManually = false)
    {
    }

    public List<string> Lines { get; } = new List<string>();

    protected void AddHeader(string text) => Lines.Add(text);

    /// <summary>An option of one of the enum's values, of the settings entry that the expression names.</summary>
    protected void AddComboEnum<TKey, TEnum>(Expression<Func<TKey, TEnum>> entry, string caption) where TEnum : Enum =>
      Lines.Add(caption + " [" + string.Join(", ", Enum.GetNames(typeof(TEnum))) + "]");

    /// <summary>An option of a whole number from min to max, of the settings entry that the expression names.</summary>
    protected void AddIntOption<TKey>(Expression<Func<TKey, int>> entry, string text, string toolTip, int indent, int min, int max) =>
      Lines.Add(text + " [" + min + ", " + max + "]");
  }
}
