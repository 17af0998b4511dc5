// Stand-in for the platform's choice of how specific a settings folder is to the product that runs: here, to no
// version of it.
namespace JetBrains.Application.Environment.Components
{
  public enum ApplicationHostDetails
  {
    AnyVersion
  }
}
