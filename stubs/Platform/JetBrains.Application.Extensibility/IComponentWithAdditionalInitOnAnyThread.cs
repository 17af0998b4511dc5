// Stand-in for the platform's component that the container initializes once more after making it, on any thread.

namespace JetBrains.Application.Extensibility
{
  public interface IComponentWithAdditionalInitOnAnyThread
  {
    /// <summary>Called by the container once the component is made, on any thread.</summary>
    void InitOnAnyThread();
  }
}
