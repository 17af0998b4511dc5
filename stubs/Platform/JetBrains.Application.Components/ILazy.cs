// Stand-in for the platform's dependency on a component that is taken when first asked for.
namespace JetBrains.Application.Components
{
  public interface ILazy<out T>
  {
    /// <summary>The component, taken now when it was not yet.</summary>
    T GetValueSync();
  }
}
