// Stand-in for the platform's helpers of a WPF element that shows gutter marks over their transport: a mark's tooltip
// asked of the backend, a click on a mark told to it, and the rectangle a mark's popup is anchored to (the element's
// own: the host places the popups).
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.TextControl.DocumentMarkup.GutterMarksTransport;
using JetBrains.UI.SrcView.Tooltips;
using JetBrains.Util.Media;

namespace JetBrains.Platform.UIInteractive.Text.TextControl.GutterMarks
{
  public static class GutterMarkTransportAvalonHelpers
  {
    /// <summary>The mark's tooltip over its bounds, as the backend answers; null when it has none.</summary>
    public static Task<TooltipInfo> TransportGetTooltipAsync(Lifetime lifetime, LineGlyphInfo glyph, UIElement owner, JetRect bounds,
      GutterMarksTransport transport, IUIApplication application)
    {
      var tooltip = transport.FwdGetGlyphTooltip.Sync(lifetime, glyph);
      return Task.FromResult(tooltip == null ? null : new TooltipInfo(tooltip, bounds.ToAvalonRect()));
    }

    /// <summary>A click on the element over a mark (as the hit test finds it) is told to the backend, while the lifetime lasts.</summary>
    public static void HandleMouse(Lifetime lifetime, GutterMarksTransport transport, UIElement element, IThreading threading,
      PopupWindowContextSource popupSource, IWindowsHookManager hookManager, Func<Point, (LineGlyphInfo, JetRect)?> hitTest)
    {
      MouseButtonEventHandler onClick = (sender, args) =>
      {
        var glyph = hitTest(args.GetPosition(element));
        if (glyph != null)
          transport.BwdGlyphClicked.Fire(glyph.Value.Item1);
      };
      lifetime.Bracket(() => element.MouseLeftButtonUp += onClick, () => element.MouseLeftButtonUp -= onClick);
    }

    public static JetRect MakeAnchoringRectForJpm(Lifetime lifetime, UIElement element, JetRect bounds, IWindowsHookManager hookManager, bool byKeyboard) =>
      bounds;
  }
}
