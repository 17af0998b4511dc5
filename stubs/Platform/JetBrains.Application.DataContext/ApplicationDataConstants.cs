// Stand-in for the platform's keys of the application's data in a data context.
namespace JetBrains.Application.DataContext
{
  public static class ApplicationDataConstants
  {
    /// <summary>The context of the current selection, for a data context taken from it.</summary>
    public static readonly DataConstant<CurrentSelectionContext> CurrentSelectionContext = new DataConstant<CurrentSelectionContext>("CurrentSelectionContext");

    /// <summary>The point of the screen that the context is taken at (e.g. a context menu's by the mouse); none for the
    /// keyboard's.</summary>
    public static readonly DataConstant<System.Runtime.CompilerServices.StrongBox<System.Windows.Point>> ScreenPoint =
      new DataConstant<System.Runtime.CompilerServices.StrongBox<System.Windows.Point>>("ScreenPoint");
  }
}
