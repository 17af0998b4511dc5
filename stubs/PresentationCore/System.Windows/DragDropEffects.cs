// Stand-in for WPF's effects of a drag and drop (PresentationCore; test-only WPF under Mono): the ones the parts name,
// with the values that their compiled code holds.
namespace System.Windows
{
  [Flags]
  public enum DragDropEffects
  {
    None = 0,
    Copy = 1,
    Scroll = int.MinValue
  }
}
