// Stand-in for WPF's connector of the event setters of a view's styles (Mono has no WPF), for the tests' output only:
// the type that a view's generated code implements, so the view loads under Mono.
namespace System.Windows.Markup
{
  public interface IStyleConnector
  {
    void Connect(int connectionId, object target);
  }
}
