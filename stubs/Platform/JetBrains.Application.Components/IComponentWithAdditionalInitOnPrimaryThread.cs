// Stand-in for the platform's component that the container initializes once more on the primary thread after making it.
namespace JetBrains.Application.Components
{
  public interface IComponentWithAdditionalInitOnPrimaryThread
  {
    void InitOnPrimaryThread();
  }
}
