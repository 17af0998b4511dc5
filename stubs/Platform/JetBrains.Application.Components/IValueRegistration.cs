// Stand-in for the platform's registration under which a value stands in a component container.

namespace JetBrains.Application.Components
{
  public interface IValueRegistration
  {
  }
}
