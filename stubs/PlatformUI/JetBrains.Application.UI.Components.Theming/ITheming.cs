// Stand-in for the platform's theming of the application's windows (a host part, not rebuilt): carried to the views.
namespace JetBrains.Application.UI.Components.Theming
{
  public interface ITheming
  {
  }
}
