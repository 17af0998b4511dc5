// Stand-in for WPF's control of a list of items (PresentationFramework; test-only WPF under Mono): its items; none is
// shown here.
namespace System.Windows.Controls
{
  public class ItemsControl : Control
  {
    public ItemCollection Items { get; } = new ItemCollection();
  }
}
