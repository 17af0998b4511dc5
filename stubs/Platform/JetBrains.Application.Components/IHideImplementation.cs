// Stand-in for the platform's mark of a component that replaces the component T.
namespace JetBrains.Application.Components
{
  public interface IHideImplementation<T>
  {
  }
}
