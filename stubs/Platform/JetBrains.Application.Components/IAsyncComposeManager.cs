// Stand-in for the platform's manager of the components that a container composes asynchronously.

namespace JetBrains.Application.Components
{
  public interface IAsyncComposeManager
  {
  }
}
