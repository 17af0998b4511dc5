// Stand-in for the platform's options page that shows the view models of its own options, one under another (the
// options dialog that shows them is the host's); it has no search words of its own.
using System.Collections.Generic;
using JetBrains.Application.UI.Options;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Options.OptionsDialog
{
  public abstract class CustomSimpleOptionsPage
  {
    private readonly List<object> myOptions = new List<object>();

    protected CustomSimpleOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
    {
    }

    /// <summary>The view models of the page's options, in the order added.</summary>
    public IList<object> Options => myOptions.AsReadOnly();

    protected void AddCustomOption(object viewModel) => myOptions.Add(viewModel);

    public virtual OptionsPageKeywords GetKeywords() => new OptionsPageKeywords(new List<OptionsPageKeyword>());
  }
}
