// Stand-in for the platform's words that find an options page in the options dialog's search.
using System.Collections.Generic;

namespace JetBrains.Application.UI.Options.OptionsDialog
{
  public sealed class OptionsPageKeywords
  {
    public OptionsPageKeywords(IList<OptionsPageKeyword> keywords)
    {
      Keywords = keywords;
    }

    public IList<OptionsPageKeyword> Keywords { get; }
  }
}
