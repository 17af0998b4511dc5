// Stand-in for the platform's view of a bindable collection (filtered, sorted).
namespace JetBrains.Application.UI.BindableLinq.Interfaces
{
  public interface IBindableView<out T> : IBindableCollection<T>
  {
  }
}
