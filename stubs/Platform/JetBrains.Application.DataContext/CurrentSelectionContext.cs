// Stand-in for the platform's mark that a data context is that of the current selection.
namespace JetBrains.Application.DataContext
{
  public sealed class CurrentSelectionContext
  {
    public static readonly CurrentSelectionContext Instance = new CurrentSelectionContext();

    private CurrentSelectionContext()
    {
    }
  }
}
