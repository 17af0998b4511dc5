// Stand-in for WPF's element that takes input (PresentationCore; test-only WPF under Mono): the type that the positions
// of input are asked relative to; no input comes here.
namespace System.Windows
{
  public interface IInputElement
  {
  }
}
