// Stand-in for the platform's map of the changes made in one notification, each under the provider that made it.
namespace JetBrains.Application.changes
{
  public interface IChangeMap
  {
    /// <summary>The provider's change when it is a T, else null.</summary>
    T GetChange<T>(IChangeProvider provider) where T : class;

    /// <summary>The provider's change, or null.</summary>
    object GetChange(IChangeProvider provider);
  }
}
