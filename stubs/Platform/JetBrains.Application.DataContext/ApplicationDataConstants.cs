// Stand-in for the platform's keys of the application's data in a data context.
namespace JetBrains.Application.DataContext
{
  public static class ApplicationDataConstants
  {
    /// <summary>The context of the current selection, for a data context taken from it.</summary>
    public static readonly DataConstant<CurrentSelectionContext> CurrentSelectionContext = new DataConstant<CurrentSelectionContext>("CurrentSelectionContext");
  }
}
