// Stand-in for the platform's list of the application's installed packages; only named here.
namespace JetBrains.Application.Environment
{
  public class ApplicationPackages
  {
  }
}
