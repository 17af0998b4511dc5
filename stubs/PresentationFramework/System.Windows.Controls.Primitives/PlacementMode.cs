// Stand-in for WPF's placing of a popup (PresentationFramework; test-only WPF under Mono): the ones the parts name, with
// the values that their compiled code holds.
namespace System.Windows.Controls.Primitives
{
  public enum PlacementMode
  {
    Relative = 1,
    Bottom = 2,
    Center = 3
  }
}
