// Stand-in for the platform's keys of a go-to popup in a data context: the text to start the search with.
using JetBrains.Application.DataContext;

namespace JetBrains.Application.UI.Controls.GotoByName
{
  public static class GotoByNameDataConstants
  {
    public static readonly DataConstant<SearchTextData> CurrentSearchText = new DataConstant<SearchTextData>("GotoByNameDataConstants.CurrentSearchText");

    /// <summary>The text that a go-to popup starts its search with.</summary>
    public sealed class SearchTextData
    {
      public SearchTextData(string text)
      {
        Text = text;
      }

      public string Text { get; }
    }
  }
}
