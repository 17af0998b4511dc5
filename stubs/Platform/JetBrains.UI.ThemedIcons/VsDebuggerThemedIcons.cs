// Stand-in for the platform's icons of Visual Studio's debugger, each a class named after its icon (the icons are not
// drawn here: each is its name).
namespace JetBrains.UI.ThemedIcons
{
  public static class VsDebuggerThemedIcons
  {
    public sealed class BreakpointEnabled
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(BreakpointEnabled));
    }

    public sealed class BreakpointDisabled
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(BreakpointDisabled));
    }

    public sealed class CallStackActiveFrame
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(CallStackActiveFrame));
    }

    public sealed class PredictiveDebugger
    {
      public static JetBrains.UI.Icons.IconId Id { get; } = new JetBrains.UI.Icons.IconId(nameof(PredictiveDebugger));
    }
  }
}
