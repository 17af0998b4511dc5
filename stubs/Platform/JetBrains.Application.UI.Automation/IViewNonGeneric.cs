// Stand-in for the platform's mark of a view (a WPF control) in the IDE's view registry, of whichever view model.
namespace JetBrains.Application.UI.Automation
{
  public interface IView
  {
  }
}
