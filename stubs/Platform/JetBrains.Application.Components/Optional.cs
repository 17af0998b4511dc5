// Stand-in for the platform's optional dependency of a component as a value: the container hands in the component of
// the type when one is there, else none.
namespace JetBrains.Application.Components
{
  public readonly struct Optional<T> : IOptional<T> where T : class
  {
    public Optional(T component) => CanBeNull = component;

    /// <summary>The component; null when the container holds none.</summary>
    public T CanBeNull { get; }
  }
}
