// Stand-in for WPF's data of a drag and drop or the clipboard (PresentationCore; test-only WPF under Mono): the type that
// the canvas's drop handlers take; no drag comes here.
namespace System.Windows
{
  public interface IDataObject
  {
  }
}
