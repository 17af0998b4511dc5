// Stand-in for the platform's options page that shows the view models of its own options, one under another (the
// options dialog that shows them is the host's); its search words are those it registers; an entry may follow a
// setting.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Options.OptionsDialog
{
  public abstract class CustomSimpleOptionsPage
  {
    private readonly List<object> myOptions = new List<object>();
    private readonly List<OptionsPageKeyword> myKeywords = new List<OptionsPageKeyword>();
    private readonly OptionsSettingsSmartContext mySettings;
    private readonly Dictionary<string, Action<object>> myEntries = new Dictionary<string, Action<object>>();

    /// <summary>The lifetime of the page.</summary>
    protected readonly Lifetime myLifetime;

    protected CustomSimpleOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
    {
      myLifetime = lifetime;
      mySettings = optionsSettingsSmartContext;
    }

    /// <summary>The page's options in the order added: the view models of custom options, the texts of the others.</summary>
    public IList<object> Options => myOptions.AsReadOnly();

    /// <summary>The entry of the view model, which may be disabled.</summary>
    protected IOptionEntity AddCustomOption(object viewModel)
    {
      myOptions.Add(viewModel);
      return new CustomOptionEntity(viewModel);
    }

    /// <summary>A word that finds the page in the options dialog's search.</summary>
    protected void RegisterWord(string word) => myKeywords.Add(new OptionsPageKeyword(word));

    /// <summary>The entry is enabled when the setting's value, as the page opens, passes the test.</summary>
    protected void AddBinding<TKey, TValue>(IOptionEntity entity, BindingStyle style, Expression<Func<TKey, TValue>> entry,
      Func<TValue, bool> test)
    {
      if (!(entity is IOptionCanBeEnabled enabled))
        return;
      enabled.IsEnabled = test(mySettings.GetValue(entry));
    }

    /// <summary>The entry follows the property: its enabled state or visibility (that of its view model, when the view
    /// model has one) is the test of the property's value, while the page lives.</summary>
    protected void AddBinding<TValue>(IOptionEntity entity, BindingStyle style, JetBrains.DataFlow.IProperty<TValue> source, Func<TValue, bool> test)
    {
      var viewModel = (entity as CustomOptionEntity)?.ViewModel;
      var target = style == BindingStyle.IsEnabledProperty ? (viewModel as IOptionCanBeEnabled ?? entity as IOptionCanBeEnabled)?.IsEnabledProperty
        : style == BindingStyle.IsVisibleProperty ? (viewModel as IOptionCanBeVisible ?? entity as IOptionCanBeVisible)?.IsVisibleProperty
        : null;
      if (target == null)
        return;
      target.Value = test(source.Value);
      source.Change.Advise(myLifetime, (TValue value) => target.Value = test(value));
    }

    /// <summary>The settings that the page edits.</summary>
    protected OptionsSettingsSmartContext OptionsSettingsSmartContext => mySettings;

    /// <summary>Called as the dialog's changes are saved; false keeps the dialog open.</summary>
    public virtual bool OnOk() => true;

    protected void AddHeader(string text) => myOptions.Add(text);

    /// <summary>A header with its help text.</summary>
    protected void AddHeader(string text, string helpText) => myOptions.Add(text);

    /// <summary>A check box of the property.</summary>
    protected IOptionEntity AddBoolOption(JetBrains.DataFlow.IProperty<bool> property, string text)
    {
      myOptions.Add(text);
      return new CustomOptionEntity(property);
    }

    protected IOptionEntity AddText(string text)
    {
      myOptions.Add(text);
      return new CustomOptionEntity(text);
    }

    /// <summary>A text of formatted lines.</summary>
    protected void AddRichText(JetBrains.UI.RichText.RichText text) => myOptions.Add(text.Text);

    /// <summary>Shows the entry indented by the levels given.</summary>
    protected void SetIndent(IOptionEntity entity, int indent)
    {
    }

    protected void AddEmptyLine() => myOptions.Add(string.Empty);

    /// <summary>A check box of the settings entry that the expression names.</summary>
    protected void AddBoolOption<TKey>(Expression<Func<TKey, bool>> entry, string text)
    {
      myOptions.Add(text);
      Bind(entry, text);
    }

    /// <summary>A check box of the settings entry that the expression names, with formatted text.</summary>
    protected void AddBoolOption<TKey>(Expression<Func<TKey, bool>> entry, JetBrains.UI.RichText.RichText text)
    {
      myOptions.Add(text.Text);
      Bind(entry, text.Text);
    }

    /// <summary>A check box of the settings entry that the expression names, with formatted text, its value's type named.</summary>
    protected void AddBoolOption<TKey, TValue>(Expression<Func<TKey, TValue>> entry, JetBrains.UI.RichText.RichText text) =>
      myOptions.Add(text.Text);

    /// <summary>Radio buttons of the settings entry that the expression names, one per point, under the caption.</summary>
    protected void AddRadioOption<TKey, TValue>(Expression<Func<TKey, TValue>> entry, string caption, string toolTip,
      params SimpleOptions.ViewModel.RadioOptionPoint[] points)
    {
      myOptions.Add(caption);
      Bind(entry, caption);
    }

    /// <summary>What the options dialog does as the user sets the option of the text or caption: the value is written to
    /// the settings entry that the option edits.</summary>
    public void SetOption(string text, object value) => myEntries[text](value);

    private void Bind<TKey, TValue>(Expression<Func<TKey, TValue>> entry, string text)
    {
      if (text != null)
        myEntries[text] = value => mySettings.SetValue(entry, (TValue) value);
    }

    /// <summary>A drop-down list of the settings entry that the expression names, one item per point, after the caption.</summary>
    protected void AddComboOption<TKey, TValue>(Expression<Func<TKey, TValue>> entry, string caption,
      params SimpleOptions.ViewModel.RadioOptionPoint[] points) => myOptions.Add(caption);

    /// <summary>A button that runs the command when pressed.</summary>
    protected void AddButton(string text, ICommand command) => myOptions.Add(text);

    public virtual OptionsPageKeywords GetKeywords() => new OptionsPageKeywords(new List<OptionsPageKeyword>(myKeywords));
  }
}
