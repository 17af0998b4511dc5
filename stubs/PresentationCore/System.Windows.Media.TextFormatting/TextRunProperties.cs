// Stand-in for WPF's properties of a run of text (PresentationCore; Mono has no WPF), for the tests' output only: the
// fields that hold the editor's text properties (which derive from it) load under Mono; none is made here.
namespace System.Windows.Media.TextFormatting
{
  public abstract class TextRunProperties
  {
  }
}
