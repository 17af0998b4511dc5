// Stand-in for the platform's maker of data contexts: here only the empty context, which holds nothing.
namespace JetBrains.Application.DataContext
{
  public class DataContexts
  {
    private sealed class EmptyDataContext : IDataContext
    {
    }

    public IDataContext Empty { get; } = new EmptyDataContext();
  }
}
