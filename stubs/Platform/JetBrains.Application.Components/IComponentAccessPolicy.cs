// Stand-in for the platform's policy of which components a container gives to whom.
namespace JetBrains.Application.Components
{
  public interface IComponentAccessPolicy
  {
  }
}
