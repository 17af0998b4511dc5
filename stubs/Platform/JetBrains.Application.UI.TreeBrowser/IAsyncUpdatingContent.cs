// Stand-in for the platform's content of a browser that updates itself in the background: whether it is updating now.
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.TreeBrowser
{
  public interface IAsyncUpdatingContent
  {
    IProperty<bool> IsUpdatingContent { get; }
  }
}
