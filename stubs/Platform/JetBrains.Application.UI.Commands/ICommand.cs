// Stand-in for the platform's command of a view model that takes a parameter of its type.
namespace JetBrains.Application.UI.Commands
{
  public interface ICommand<in T> : System.Windows.Input.ICommand
  {
  }
}
