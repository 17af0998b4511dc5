// Stand-in for the platform's application host as components see it (a host, not rebuilt): nothing of it is called here.
namespace JetBrains.Application
{
  public interface IApplicationHost
  {
  }
}
