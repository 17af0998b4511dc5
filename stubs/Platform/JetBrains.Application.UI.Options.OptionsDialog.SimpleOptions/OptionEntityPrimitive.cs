// Stand-in for the platform's view model of one option of a simple options page (the IDE's view shows it): it lives
// as long as the page, and gives the words that find it in the options dialog's search.
using System.Collections.Generic;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions
{
  public abstract class OptionEntityPrimitive : AAutomation
  {
    protected OptionEntityPrimitive(Lifetime lifetime)
    {
    }

    public virtual IEnumerable<OptionsPageKeyword> GetKeywords()
    {
      yield break;
    }
  }
}
