// Stand-in for the platform's branding of the product's windows: the product's name as the user sees it.
namespace JetBrains.Application.BuildScript.Application
{
  public interface IWindowBranding
  {
    string ProductDisplayName { get; }
  }
}
