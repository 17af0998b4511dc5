// Stand-in for the platform's descriptor of a value that a resolver gives a component container.

namespace JetBrains.Application.Components
{
  public interface IValueDescriptor
  {
    /// <summary>The value, made the first time it is asked for.</summary>
    object GetValue();
  }
}
