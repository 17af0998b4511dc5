// Stand-in for the platform's choice of how specific a settings folder is to the product that runs: to no version of it,
// or to the product and its version.
namespace JetBrains.Application.Environment.Components
{
  public enum ApplicationHostDetails
  {
    AnyVersion,
    All
  }
}
