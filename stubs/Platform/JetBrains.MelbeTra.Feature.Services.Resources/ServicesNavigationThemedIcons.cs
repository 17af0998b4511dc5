// Stand-in for the product's icons of navigation (none is named by the callers; the class is the assembly's mark).
namespace JetBrains.MelbeTra.Feature.Services.Resources
{
  public sealed class ServicesNavigationThemedIcons
  {
  }
}
