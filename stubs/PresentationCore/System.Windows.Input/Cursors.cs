// Stand-in for WPF's System.Windows.Input.Cursors (PresentationCore), test-only: the cursors that 029's handles and input
// modes are made with (no cursor is shown under Mono; each is its own instance, as WPF's are).
namespace System.Windows.Input
{
  public static class Cursors
  {
    public static Cursor Arrow { get; } = new Cursor();

    public static Cursor Hand { get; } = new Cursor();

    public static Cursor Wait { get; } = new Cursor();

    public static Cursor SizeAll { get; } = new Cursor();

    public static Cursor SizeNS { get; } = new Cursor();

    public static Cursor SizeWE { get; } = new Cursor();

    public static Cursor SizeNESW { get; } = new Cursor();

    public static Cursor SizeNWSE { get; } = new Cursor();

    public static Cursor ScrollE { get; } = new Cursor();

    public static Cursor ScrollNE { get; } = new Cursor();

    public static Cursor ScrollNW { get; } = new Cursor();

    public static Cursor ScrollSE { get; } = new Cursor();

    public static Cursor ScrollSW { get; } = new Cursor();

    public static Cursor ScrollW { get; } = new Cursor();
  }
}
