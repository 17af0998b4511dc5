// Stand-in for the platform's command line of the product as components see it: nothing of it is called here.
namespace JetBrains.Application.Hosting
{
  public interface IProductCommandLine
  {
  }
}
