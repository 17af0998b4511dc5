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

    private readonly OptionsSettingsSmartContext mySettings;

    protected BeSimpleOptionsPage(Lifetime lifetime, OptionsPageContext context, OptionsSettingsSmartContext settings, bool reloadSettingsOnlyManually = false)
    {
      mySettings = settings;
    }

    public List<string> Lines { get; } = new List<string>();

    protected void AddHeader(string text) => Lines.Add(text);

    private int myIndent;

    /// <summary>The lines added until the result is disposed are indented one step further.</summary>
    protected IDisposable Indent()
    {
      myIndent++;
      return new Unindent(this);
    }

    /// <summary>A check box of the settings entry that the expression names, checked as the settings have it.</summary>
    protected void AddBoolOption<TKey>(Expression<Func<TKey, bool>> entry, string text) =>
      AddLine((mySettings != null && mySettings.GetValue(entry) ? "[x] " : "[ ] ") + text);

    protected void AddText(string text) => AddLine(text);

    protected void AddRichText(JetBrains.UI.RichText.RichText text) => AddLine(text.Text);

    private void AddLine(string text) => Lines.Add(new string(' ', 2 * myIndent) + text);

    private sealed class Unindent : IDisposable
    {
      private readonly BeSimpleOptionsPage myPage;

      public Unindent(BeSimpleOptionsPage page) => myPage = page;

      public void Dispose() => myPage.myIndent--;
    }

    /// <summary>An option of one of the enum's values, of the settings entry that the expression names.</summary>
    protected void AddComboEnum<TKey, TEnum>(Expression<Func<TKey, TEnum>> entry, string caption) where TEnum : Enum =>
      Lines.Add(caption + " [" + string.Join(", ", Enum.GetNames(typeof(TEnum))) + "]");

    /// <summary>An option of a whole number from min to max, of the settings entry that the expression names.</summary>
    protected void AddIntOption<TKey>(Expression<Func<TKey, int>> entry, string text, string toolTip, int indent, int min, int max) =>
      Lines.Add(text + " [" + min + ", " + max + "]");
  }
}
