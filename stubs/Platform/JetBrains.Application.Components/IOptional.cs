// Stand-in for the platform's optional dependency of a component: the container hands in the component of the type
// when one is there, else null.
namespace JetBrains.Application.Components
{
  public interface IOptional<out T> where T : class
  {
    T CanBeNull { get; }
  }
}
