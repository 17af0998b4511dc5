// Stand-in for the platform's simple options page of the options dialog: the lines of its options in order, and the
// controls it hands back (check boxes of settings, comments), whose enabled and visible states follow the bindings added.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using JetBrains.Application.UI.Options;
using System.Runtime.CompilerServices;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions;
using JetBrains.DataFlow;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.Lifetimes;

namespace JetBrains.IDE.UI.Options
{
  /// <summary>A page that lists its options one under another; it keeps the lines added in order (the dialog that
  /// shows them is the host's).</summary>
  public abstract class BeSimpleOptionsPage
  {
    public const string PID = "BeSimpleOptionsPage";

    private readonly OptionsSettingsSmartContext mySettings;
    private readonly Lifetime myLifetime;

    protected BeSimpleOptionsPage(Lifetime lifetime, OptionsPageContext context, OptionsSettingsSmartContext settings, bool reloadSettingsOnlyManually = false)
    {
      mySettings = settings;
      myLifetime = lifetime;
    }

    /// <summary>The controls added, in order.</summary>
    public List<BeControl> Controls { get; } = new List<BeControl>();

    /// <summary>A check box of a settings entry: checked as the settings have it, and writing its changes back.</summary>
    public sealed class BeCheckbox : BeControl
    {
      public BeCheckbox(IProperty<bool?> property, string description)
      {
        Property = property;
        Description = new JetBrains.UI.RichText.RichText(description);
      }

      public IProperty<bool?> Property { get; }

      public JetBrains.UI.RichText.RichText Description { get; }
    }

    /// <summary>A comment under an option.</summary>
    public sealed class BeCommentText : BeControl
    {
      public BeCommentText(string text) => Text = text;

      public string Text { get; }
    }

    /// <summary>A check box of the settings entry that the expression names, added as a line and handed back.</summary>
    [OverloadResolutionPriority(1)]
    protected BeCheckbox AddBoolOption<TKey>(Expression<Func<TKey, bool>> entry, string text, string toolTip = null)
    {
      var value = mySettings != null && mySettings.GetValue(entry);
      AddLine((value ? "[x] " : "[ ] ") + text);
      var property = new Property<bool?>(myLifetime, "BeCheckbox " + text, value);
      property.Change.Advise(myLifetime, newValue =>
      {
        if (newValue.HasValue)
          mySettings?.SetValue(entry, newValue.Value);
      });
      var checkbox = new BeCheckbox(property, text);
      Controls.Add(checkbox);
      return checkbox;
    }

    /// <summary>A control that the factory makes of the property, added.</summary>
    protected void AddControlWithProperty<T>(IProperty<T> property, Func<IProperty<T>, BeControl> factory) => AddControl(factory(property));

    protected void AddControl(BeControl control)
    {
      Controls.Add(control);
      if (control is BeCommentText comment)
        AddLine(comment.Text);
    }

    /// <summary>A comment, not added yet.</summary>
    protected BeCommentText CreateCommentText(string text) => new BeCommentText(text);

    protected void AddCommentText(string text) => AddControl(CreateCommentText(text));

    /// <summary>The control's state of the style follows the property through the conversion, while the page lives.</summary>
    protected void AddBinding<T>(BeControl control, BindingStyle style, IProperty<T> property, Func<T, bool> convert)
    {
      void Update(T value)
      {
        if (style == BindingStyle.IsVisibleProperty)
          control.IsVisible = convert(value);
        else
          control.IsEnabled = convert(value);
      }
      Update(property.Value);
      property.Change.Advise(myLifetime, Update);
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

    /// <summary>Called when the dialog's OK applies the page; false keeps the dialog open.</summary>
    public virtual bool OnOk() => true;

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
