// Stand-in for the IDE's UI application (a host, not rebuilt): nothing of it is called here.
namespace JetBrains.Application.UI.Components
{
  public interface IUIApplication
  {
  }
}
