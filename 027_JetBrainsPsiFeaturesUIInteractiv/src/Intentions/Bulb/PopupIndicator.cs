/*
 * Popup view of a PopupIndicatorViewModel. It shows the model's text followed by the Alt+Enter
 * shortcut, drawn on the system highlight color and underlined while hovered. The rich-text
 * content is built once in the constructor and reused for both measuring and painting. A left
 * click queues the model's Execute; the model's OnBeforeExecute signal hides the popup first. Font
 * and DPI changes are tied to the model's lifetime and raise WantsResize so the host can size the
 * form again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.UI.ActionSystem.UserPresentation;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components.Fonts;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.Extensions;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Intentions.Bulbs;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.TextControl.Layout;
using JetBrains.UI;
using JetBrains.UI.Controls.Utils;
using JetBrains.UI.Extensions;
using JetBrains.UI.Extensions.WindowsFormsIntegration;
using JetBrains.UI.RichText;
using JetBrains.UI.RichText.Extensions;
using JetBrains.UI.StdApplicationUI;
using JetBrains.UI.Utils;
using JetBrains.Util;
using JetBrains.Util.Interop;
using JetBrains.Util.Logging;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;
using JetBrains.Util.NetFX.Media.Colors;
using JetBrains.Diagnostics;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Bulb
{
  [View(ViewKind.Popup)]
  [ZoneMarker(typeof(IWpfUIEnvZone))]
  internal sealed class PopupIndicator : IndicatorFormBase, IView<PopupIndicatorViewModel>
  {
    /// <summary>
    /// Padding added on each side of the content, in device-independent units that are converted
    /// with the current DPI before use.
    /// </summary>
    private static readonly System.Windows.Size ourPaddings = new System.Windows.Size(3, 1);
    [NotNull] private readonly PopupIndicatorViewModel myViewModel;
    private readonly Lifetime myLifetime;
    [NotNull] private readonly IPresentableItem myPresentation;
    [NotNull] private readonly RenderParams myRenderParamsNormal;
    [NotNull] private readonly RenderParams myRenderParamsUnderline;
    [NotNull] private readonly IActionManager myActionManager;
    [NotNull] private readonly IShellLocks myShellLocks;
    [NotNull] private readonly ITheming myTheming;

    public PopupIndicator(
      [NotNull] PopupIndicatorViewModel viewModel,
      [NotNull] IMainWindow mainWindow,
      [NotNull] IActionManager actionManager,
      [NotNull] IShellLocks shellLocks,
      [NotNull] ITheming theming)
      : base(mainWindow.TryGetActiveWindow(), theming)
    {
      myViewModel = viewModel;
      myLifetime = viewModel.LifetimeDefinition.Lifetime;
      myActionManager = actionManager;
      myShellLocks = shellLocks;
      myTheming = theming;
      myRenderParamsUnderline = new RenderParams { Effect = TextStyle.EffectStyle.Underline };
      myRenderParamsNormal = new RenderParams();

      FormBorderStyle = FormBorderStyle.None;
      Cursor = Cursors.Hand;
      SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.UserMouse |
               ControlStyles.AllPaintingInWmPaint | ControlStyles.Opaque | ControlStyles.SupportsTransparentBackColor,
        true);
      SetStyle(ControlStyles.Selectable | ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, false);

      // Requires the UI thread before building the presentation, which creates screen Graphics and
      // takes a read lock.
      shellLocks.Dispatcher.AssertAccess();
      myPresentation = Present();

      // Hides the form whenever the model is about to execute, as long as this view's lifetime is
      // alive.
      myViewModel.OnBeforeExecute.Advise(myLifetime, Hide);

      var fontLive = DpiResolutions.FromWindowsFormsFormLive(myLifetime, this);
      myRenderParamsUnderline.SetFontLive(myLifetime, theming.TipFont);
      myRenderParamsNormal.SetFontLive(myLifetime, theming.TipFont);
      // When the form's DPI changes, WantsResize fires so the new font metrics lead to a new size.
      fontLive.Change.FlowInto(myLifetime, WantsResize);

      WindowsFormsDpiCharmer.EnableHighDpiSupportEx(this, theming.TipFont);
    }

    [NotNull]
    private IPresentableItem Present()
    {
      // The screen Graphics lives only for this temporary lifetime; it is used to pick the nearest
      // displayable colors.
      return Lifetime.Using(lifetime =>
      {
        Graphics g = ScreenGraphics.CreateNewScreenGraphics(lifetime);
        RichText content;
        // The view model's text is read under a read lock.
        using (ReadLockCookie.Create())
        {
          TextStyle textStyle =
            TextStyle.FromForeColor(g.GetNearestColor(SystemColors.HighlightText).ToJetRgbaColor());
          content = new RichText(myViewModel.Text.ToString(), textStyle);
        }
        string shortcutText = myActionManager.GetPresentableShortcutText<AltEnterActionHandler>(
          IActionPresentableTexts.Decoration.English);
        // The shortcut is appended only when the action has a non-empty shortcut, so with no
        // binding only the main text is shown.
        if (!StringUtil.IsNullOrEmpty(shortcutText))
        {
          // Blends Highlight and HighlightText at alpha 128, roughly halfway between them, so the
          // shortcut looks dimmer than the main text on the same background.
          Color color = g.GetNearestColor(
            ColorManagement.GetAlphaBlendedColor(JetSystemColors.Highlight, JetSystemColors.HighlightText, 128));
          content.Append(shortcutText,
            TextStyle.FromForeColor(color.ToJetRgbaColor()));
        }
        return new PresentableItem(myViewModel.IconId, content.IMPORTANT_TODO());
      });
    }

    protected override void PaintImpl(IGraphicsContainer gc)
    {
      using (Brush brush = new SolidBrush(gc.Graphics.GetNearestColor(SystemColors.Highlight)))
        gc.Graphics.FillRectangle(brush, ClientRectangle);
      // Content is drawn inside the DPI-scaled padding, matching what GetDesiredSize reserves.
      Rectangle r = ClientRectangle.Deflated(ourPaddings.ToWinFormsSize(gc.Dpi()));

      // The underline style marks the hovered state; the size does not change because measuring
      // always uses the normal params.
      PresentableItemRenderer.Render(gc, myPresentation, r, IsHot ? myRenderParamsUnderline : myRenderParamsNormal,
        myTheming);
      ControlPaint.DrawFocusRectangle(gc.Graphics, ClientRectangle);
    }

    [NotNull]
    private PopupWindowContextSource CreatePopupWindowContext()
    {
      BulbIndicatorContext bulbContext = myViewModel.IndicatorContext;

      return bulbContext.TextControl.PopupWindowContextFactory.ForCaret().OverrideLayouter(lifetimeLayouter =>
        {
          var anchoringBounds = new TextControlAnchoringRect(
            lifetimeLayouter, bulbContext.TextControl, bulbContext.DocOffset, myShellLocks);
          return new JetBrains.Application.UI.PopupLayout.DockingLayouter(lifetimeLayouter, anchoringBounds, myViewModel.PopupAnchorings, 0.0, true);
        });
    }

    /// <summary>
    /// Width and height are padding + content + padding, clamped to limit. For example, with
    /// padding 3×1 pixels and content 100×16, the size is 106×18 before clamping.
    /// </summary>
    public override Size GetDesiredSize([NotNull] IGraphicsContainer gc, Size limit)
    {
      Size sizePresentation = PresentableItemRenderer.Measure(gc, myPresentation, myRenderParamsNormal, myTheming);
      var padding = ourPaddings.ToWinFormsSize(gc.Dpi());
      return (padding + sizePresentation + padding).Constrained(limit);
    }

    /// <summary>
    /// Only the left button acts; it captures the mouse and queues Execute under this view's
    /// lifetime instead of running it inside the mouse handler, so the model's Hide runs after this
    /// event returns.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs args)
    {
      try
      {
        if (args.Button == MouseButtons.Left)
        {
          Capture = true;
          myShellLocks.Queue(myLifetime, "BulbManager.Run()", myViewModel.Execute);
        }
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
    }
  }
}
