// Stand-in for the platform's view model of a tool window's content that a solution's component gives: the content,
// made for the solution that is open.
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.IDE.UI
{
  public sealed class SolutionToolWindowContent<TContent> : AAutomation where TContent : IAutomation
  {
    public SolutionToolWindowContent(TContent content)
    {
      Content = content;
    }

    public TContent Content { get; }
  }
}
