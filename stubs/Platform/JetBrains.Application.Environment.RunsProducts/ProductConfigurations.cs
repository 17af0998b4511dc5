// Stand-in for the platform's configurations of the running products; the parts only hand it on.
namespace JetBrains.Application.Environment.RunsProducts
{
  [ShellComponent]
  public class ProductConfigurations
  {
  }
}
