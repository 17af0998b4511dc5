// Stand-in for the platform's value that views bind to and follow.
namespace JetBrains.Application.UI.BindableLinq.Interfaces
{
  public interface IBindable<T>
  {
    T Value { get; set; }
  }
}
