// Stand-in for the platform's collection that tells of its changes, in the namespace of the older tree models.
namespace JetBrains.UI.BindableLinq.Interfaces
{
  public interface IBindableCollection<out T> : JetBrains.Application.UI.BindableLinq.Interfaces.IBindableCollection<T>
  {
  }
}
