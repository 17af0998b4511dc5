/*
 * Provides the abstract base for a small strip of up and down arrow buttons that sits beside a
 * parameter-info signature. The constructor loads the themed scroll icons into a two-image list
 * and creates one button per direction, each with a tooltip naming the bound shortcut. Clicks on
 * the buttons are re-raised as this control's own UpClick and DownClick events. Layout belongs to
 * subclasses: UpdateControls runs on resize, on Show(int), and whenever IsFirst or IsLast actually
 * changes, and GetPreferredSize reports the strip size for a given first/last state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.I18n;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.UserPresentation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Resources;
using JetBrains.UI.Controls;
using JetBrains.UI.Icons;
using JetBrains.UI.SrcView.Tooltips;
using JetBrains.Util.Interop;
using JetBrains.PsiFeatures.UIInteractive.Core.Resources;

namespace JetBrains.PsiFeatures.UIInteractive.Core.ParameterInfo
{
  public abstract class NavigationControlBase : SafePanel
  {
    protected const int PADDING = 2;
    protected const int BUTTON_SIZE = 10;
    /// <summary>
    /// Shared size for every arrow button; it matches the image list's ImageSize, so each icon
    /// fills its button exactly.
    /// </summary>
    public static readonly Size ourButtonSize = new Size(BUTTON_SIZE, BUTTON_SIZE);

    /// <summary>
    /// Holds the up icon at index 0 and the down icon at index 1; the buttons below refer to them
    /// by those indexes, and this control disposes the list.
    /// </summary>
    private ImageList ourImages;
    private bool myIsFirst;
    private bool myIsLast;
    protected ImageListButton myUpButton;
    protected ImageListButton myDownButton;

    /// <summary>
    /// Height passed in through Show(int) for subclasses to align against; it is stored before
    /// UpdateControls runs.
    /// </summary>
    protected int myAlignmentHeight;

    public NavigationControlBase(IActionManager actionman, IUIApplication uiapp) : base(uiapp)
    {
      ourImages = new ImageList {ImageSize = new Size(BUTTON_SIZE, BUTTON_SIZE)};
      var sci = ServicesThemedIcons.ScrollUp.Id;
      ourImages.Images.Add(uiapp.Theming.Icons[sci].CurrentGdipBitmapNotSure());
      var dci = ServicesThemedIcons.ScrollDown.Id;
      ourImages.Images.Add(uiapp.Theming.Icons[dci].CurrentGdipBitmapNotSure());

      // Tooltips embed the key names bound to these actions, looked up once here, so later
      // rebinding does not update the text.
      var upShortcut = actionman.PresentableTexts.GetShortcutText(actionman.Defs.GetActionDefById("ParameterInfo.GoToPreviousSignature"),
        IActionPresentableTexts.Decoration.ShortcutKeyName);
      var downShortcut = actionman.PresentableTexts.GetShortcutText(actionman.Defs.GetActionDefById("ParameterInfo.Show"),
        IActionPresentableTexts.Decoration.ShortcutKeyName);

      myUpButton = new NonClickableImageButton(
        ourImages, 0, Strings.ShowSummaryForPreviousSignature__ToolTip.Format(upShortcut.NON_LOCALIZABLE()), uiapp);
      myDownButton = new NonClickableImageButton(
        ourImages, 1, Strings.ShowSummaryForNextSignature__ToolTip.Format(downShortcut.NON_LOCALIZABLE()), uiapp);
      Controls.Add(myUpButton);
      Controls.Add(myDownButton);
      myUpButton.Click += UpButtonClick;
      myDownButton.Click += DownButtonClick;

      // Owner-drawn and double-buffered, never takes focus, and repaints fully on every size
      // change.
      SetStyle(ControlStyles.ResizeRedraw, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.Selectable, false);
      SetStyle(ControlStyles.DoubleBuffer, true);
    }

    public bool IsFirst
    {
      get { return myIsFirst; }
      set
      {
        // Only a real change triggers UpdateControls, so setting the same value on each layout
        // pass does not relayout again.
        if (myIsFirst != value)
        {
          myIsFirst = value;
          UpdateControls();
        }
      }
    }

    public bool IsLast
    {
      get { return myIsLast; }
      set
      {
        if (myIsLast != value)
        {
          myIsLast = value;
          UpdateControls();
        }
      }
    }

    private void DownButtonClick(object sender, EventArgs e)
    {
      // Re-raised with this control as sender, so listeners never see the inner button.
      if (DownClick != null) DownClick(this, EventArgs.Empty);
    }

    private void UpButtonClick(object sender, EventArgs e)
    {
      if (UpClick != null) UpClick(this, EventArgs.Empty);
    }

    protected abstract void UpdateControls();

    protected override void OnResize(EventArgs eventargs)
    {
      base.OnResize(eventargs);
      UpdateControls();
    }

    public Size CalculateDesiredSize()
    {
      return GetPreferredSize(IsFirst, IsLast);
    }

    public abstract Size GetPreferredSize(bool isFirst, bool isLast);

    /// <summary>
    /// The alignment height must be set before UpdateControls so the layout uses the new value; the
    /// control is made visible only after that.
    /// </summary>
    public void Show(int alignmentHeight)
    {
      myAlignmentHeight = alignmentHeight;
      UpdateControls();
      Show();
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // The image list is released only on explicit disposal, after the base has disposed the
      // child buttons.
      if (disposing) ourImages.Dispose();
    }

    public event EventHandler UpClick = null;
    public event EventHandler DownClick = null;

    private class NonClickableImageButton : ImageListButton, ITooltipProvider
    {
      private readonly string myTooltipText;

      /// <summary>
      /// All three image states use one index, so the button shows the same icon whether normal,
      /// hovered or pressed.
      /// </summary>
      public NonClickableImageButton(ImageList imageList, int imageIndex, string tooltipText, IUIApplication environment) : base(environment)
      {
        myTooltipText = tooltipText;
        ImageList = imageList;
        HotImageIndex = imageIndex;
        PressedImageIndex = imageIndex;
        NormalImageIndex = imageIndex;
        Cursor = Cursors.Hand;
        Size = ourButtonSize;
      }

      protected override void WndProc(ref Message m)
      {
        // Answering MA_NOACTIVATE stops the click from activating the window. When the activating
        // message is a left-button press, the click is raised immediately, on mouse-down.
        if (m.Msg == 0x21 /*WM_MOUSEACTIVATE*/)
        {
          m.Result = (IntPtr)4; // MA_NOACTIVATE
          if (Macros.HIWORD((uint)(int)m.LParam) == 0x201 /*WM_LBUTTONDOWN*/)
            OnClick(EventArgs.Empty);
        }
        else if (m.Msg == 0x202 /*WM_LBUTTONUP*/)
        {
          // default processing of this message calls OnClick again, so ignore it here
        }
        else
        {
          base.WndProc(ref m);
        }
      }

      ITooltipInfo ITooltipProvider.GetTooltip(Lifetime lifetime, JetBrains.Util.Media.JetPhysicalPoint point)
      {
        // The tooltip covers the whole button area, whatever point was hovered.
        return TooltipInfos.FromText(myTooltipText).FromArea(this);
      }
    }
  }
}
