// Stand-in for WPF's mouse cursor (PresentationCore; test-only WPF under Mono): the type of the cursors that handles and
// input modes show; nothing is shown here.
namespace System.Windows.Input
{
  public sealed class Cursor
  {
  }
}
