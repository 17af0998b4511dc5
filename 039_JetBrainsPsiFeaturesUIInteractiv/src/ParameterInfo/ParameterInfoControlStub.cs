/*
 * Lays out, measures, paints and scrolls a vertical list of signatures ("invocables") for the
 * parameter-info popup. GetInvocablesSize stacks the rows between the top and bottom margins and
 * caches each result per width and DPI. GetDesiredSize uses those measurements to fit a size
 * limit, reserving room for a vertical scroll bar when the content is too tall. LayoutControls
 * gives each row its rectangle, places the navigation strip beside the extended row, sets up the
 * scroll bar and scrolls the active row into view. ScrollBy then shifts the rectangles as the
 * scroll value changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.I18n;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.ParameterInfo;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.Threading;
using JetBrains.UI.Controls.Utils;
using JetBrains.UI.Extensions;
using JetBrains.UI.RichText;
using JetBrains.UI.SrcView.Tooltips;
using JetBrains.Util;
using JetBrains.Util.Interop;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;
using JetBrains.Util.NetFX.Media.Colors;
using JetBrains.PsiFeatures.UIInteractive.Core.Resources;
using Math = System.Math;

namespace JetBrains.PsiFeatures.UIInteractive.Core.ParameterInfo
{
  public abstract class ParameterInfoControlStub : ParameterInfoControlBase, ITooltipProvider
  {
    [CanBeNull]
    private JetBrains.MelbeTra.Feature.Services.ParameterInfo.ParameterInfoUsagesCollector myUsagesCollector;
    /// <summary>
    /// Measured content sizes keyed by the maximum width passed in. A change of DPI empties the
    /// cache, so sizes from one resolution are never returned for another.
    /// </summary>
    private class PreferredSizeCache
    {
      Size myUnconstraintSize = Size.Empty;
      readonly Dictionary<int, Size> myCachedSizes = new Dictionary<int, Size>();
      DpiResolution myCurrentDpi;

      /// <summary>
      /// A miss returns Size.Empty, which callers treat as "measure now".
      /// </summary>
      public Size GetSize(int maxWidth, DpiResolution dpi)
      {
        EnsureResolution(dpi);

        Size size;
        if (myCachedSizes.TryGetValue(maxWidth, out size))
          return size;

        if (!myUnconstraintSize.IsEmpty && myUnconstraintSize.Width <= maxWidth)
        {
          myCachedSizes.Add(maxWidth, myUnconstraintSize);
          return myUnconstraintSize;
        }

        return Size.Empty;
      }

      void EnsureResolution(DpiResolution dpi)
      {
        if (myCurrentDpi != dpi)
        {
          Clear();
          myCurrentDpi = dpi;
        }
      }

      /// <summary>
      /// Overwrites any earlier entry for the same width instead of throwing on a duplicate key.
      /// </summary>
      public void SetSize(int maxWidth, Size size, DpiResolution dpi)
      {
        EnsureResolution(dpi);
        if (myCachedSizes.ContainsKey(maxWidth))
          myCachedSizes.Remove(maxWidth);

        myCachedSizes.Add(maxWidth, size);
      }

      public void Clear()
      {
        myUnconstraintSize = Size.Empty;
        myCachedSizes.Clear();
      }
    }

    /// <summary>
    /// Starts hidden; LayoutControls shows it only when the measured content exceeds the control's
    /// size.
    /// </summary>
    protected readonly VScrollBar myVScrollBar = new VScrollBar();
    private readonly PreferredSizeCache mySizeCache = new PreferredSizeCache();

    /// <summary>
    /// Accumulated scroll offset already applied to the row rectangles. OnScrollValueChanged
    /// subtracts it from the new scroll value to get the delta.
    /// </summary>
    protected int myScrollPos;
    /// <summary>
    /// Set while code changes the scroll bar itself, so those changes do not move the rows.
    /// </summary>
    protected bool myIgnoreScrollValueChange;
    /// <summary>
    /// Re-entrancy depth: LayoutControls bails out while it is above zero, including during
    /// ScrollBy.
    /// </summary>
    protected int myLayoutCount;



    protected ParameterInfoControlStub([NotNull] ParameterInfoViewModel viewModel,
        IColorThemeManager themeManager, IUIApplicationSimple uiApplication, IShellLocks shellLocks, [CanBeNull] ParameterInfoUsagesCollector usagesCollector = null) :
        base(viewModel, themeManager, uiApplication, shellLocks)
    {
      Name = GetType().FullName;

      myVScrollBar.Dock = DockStyle.Right;

      myVScrollBar.Minimum = 0;
      myVScrollBar.Maximum = 200;
      myVScrollBar.ValueChanged += OnScrollValueChanged;
      myVScrollBar.Hide();

      Controls.Add(myVScrollBar);

      // Gives the navigation strip the themed active-signature background. It stays hidden until
      // LayoutControls finds an extended row.
      NavControl.BackColor = themeManager.CurrentTheme.Value.GetColor(ParameterInfoThemeColor.ParameterInfoActiveBackground).ToWinFormsColor();
      NavControl.Hide();
      Controls.Add(myNavControl);

      Click += OnClick;

      SetStyle(ControlStyles.UserMouse, true);

      myUsagesCollector = usagesCollector;
    }

    /// <summary>
    /// Cast is valid because CreateNavControl returns an UpDownNavigationControl.
    /// </summary>
    protected UpDownNavigationControl NavControl => (UpDownNavigationControl)myNavControl;

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      int index = GetInvocableIndex(new Point(e.X, e.Y));
      // Shows the hand cursor only over a row other than the active one that the view model allows
      // selecting.
      if (index != ActiveInvocable.Value && ViewModel.CanSelectSignature(index))
        Cursor = Cursors.Hand;
      else
        Cursor = DefaultCursor;
    }

    protected override void RecalculateSize(IGraphicsContainer gc)
    {
      // Cached measurements go stale whenever the base recomputes, so they are dropped first.
      mySizeCache.Clear();
      base.RecalculateSize(gc);
    }

    protected override void PaintInvocables(IGraphicsContainer gc)
    {
      for (int index = StartIndex; index < EndIndex; index++)
      {
        InvocableControl invocable = GetInvocable(index);
        // Only the extended row is hot-tracked, and only when there is more than one signature;
        // the next argument is true for every row but the first.
        bool isHotTracked = invocable.IsExtended && InvocablesCount > 1;
        invocable.Paint(gc, isHotTracked, index > 0, myRenderParams);
      }
    }

    public override Size GetDesiredSize(IGraphicsContainer gc, Size limit)
    {
      // A zero limit is returned as is, without measuring.
      if (limit.Width == 0 && limit.Height == 0)
        return limit;

      var constraint = (SizeConstraint) limit;
      // Measures at the constraint's width when it is positive and bounded, otherwise at the
      // DPI-dependent maximum width.
      Size size = GetInvocablesSize(gc,
          constraint.MaxWidth > 0 && constraint.MaxWidth != int.MaxValue
              ? constraint.MaxWidth
              : GetMaximumWidthPhysical(gc.Dpi()));

      // Fits as measured, or there is no constraint; the width is never reported narrower than the
      // current control.
      if (constraint.IsEmpty || (size.Width <= constraint.MaxWidth && size.Height < constraint.MaxHeight))
      {
        if (size.Width < Width)
          return new Size(Width, size.Height);
        return size;
      }

      // Fits in width but is too tall, so it is re-measured with a scroll bar. For example, with
      // MaxWidth 400 and a 17-pixel bar, content is measured at 383 and the bar's 17 is added
      // back. A height exactly equal to MaxHeight matches neither branch and falls through to the
      // clamp below.
      if (size.Width <= constraint.MaxWidth && size.Height > constraint.MaxHeight)
      {
        int width = constraint.MaxWidth - myVScrollBar.Width;
        if (width <= 0)
          return Size.Empty;

        size = GetInvocablesSize(gc, width);
        size = new Size(size.Width + myVScrollBar.Width, size.Height);
      }

      // Clamps both dimensions to the constraint while keeping at least the current width.
      int maxWidth = Math.Min(size.Width, constraint.MaxWidth);
      int maxHeight = Math.Min(size.Height, constraint.MaxHeight);

      if (maxWidth < Width)
        return new Size(Width, maxHeight);

      return new Size(maxWidth, maxHeight);
    }

    ITooltipInfo ITooltipProvider.GetTooltip(Lifetime lifetime, JetPhysicalPoint point)
    {
      var index = GetInvocableIndex(AvalonAndWinFormsInterop.ToWinFormsPoint(point));
      // No tooltip outside any row, on a row that cannot be selected, or on the already extended
      // row.
      if (index < 0 || !ViewModel.CanSelectSignature(index) || GetInvocable(index).IsExtended)
        return null;

      return TooltipInfos.FromText(Strings.ClickToShowSummaryForThisSignature_Text).FromArea(AvalonAndWinFormsInterop.ToJetPhysicalRect(GetInvocable(index).Rectangle), this);
    }

    protected override void LayoutControls(IGraphicsContainer gc)
    {
      // Nothing to lay out with no signatures or a zero-sized control; the depth guard then blocks
      // nested layouts.
      if (InvocablesCount == 0 || Size.IsEmpty)
        return;

      if (myLayoutCount > 0)
        return;

      myLayoutCount++;

      // Measures at the full width first to decide whether a scroll bar is needed.
      Size desiredSize = GetInvocablesSize(gc, Width);

      // Showing or hiding the bar and resetting Value below must not move the rows.
      myIgnoreScrollValueChange = true;

      int width;
      bool needsScroll;
      if (desiredSize.Width > Width || desiredSize.Height > Height)
      {
        myVScrollBar.Show();
        width = ClientRectangle.Right - myVScrollBar.Width;
        needsScroll = true;
      }
      else
      {
        width = Width;
        myVScrollBar.Hide();
        myVScrollBar.Value = myScrollPos = 0;
        needsScroll = false;
      }

      // The bar can take all the width; the flags are restored before leaving.
      if (width <= 0)
      {
        myIgnoreScrollValueChange = false;
        myLayoutCount--;
        return;
      }

      myIgnoreScrollValueChange = false;

      // Rows are stacked from the top margin down; y ends as the total content height used for the
      // scroll range.
      int y = GetTopMargin(gc.Dpi());
      for (int index = StartIndex; index < EndIndex; index++)
      {
        InvocableControl invocable = GetInvocable(index);

        // The extended row shares its line with the navigation strip, whose first/last state comes
        // from the enabled range and decides the strip's preferred size.
        if (invocable.IsExtended && InvocablesCount > 1)
        {
          NavControl.IsFirst = index == FirstEnabled;
          NavControl.IsLast = index == LastEnabled;

          Size navControlSize = NavControl.GetPreferredSize(NavControl.IsFirst, NavControl.IsLast);
          // The signature text and the strip are both placed against the scroll-reduced width,
          // so the strip sits just left of the scroll bar.
          int invocableWidth = width - navControlSize.Width;
          desiredSize = invocable.GetPreferredSize(gc, invocableWidth, myRenderParams, ActiveInvocable.Value==index);

          NavControl.SetControlBounds(new Point(width - navControlSize.Width, y),
            new Size(navControlSize.Width, Math.Max(desiredSize.Height, navControlSize.Height)));
          NavControl.Show();

          // The row uses the strip's height so both stay the same height.
          invocable.Rectangle = new Rectangle(0, y, invocableWidth, NavControl.Height);

          y += NavControl.Height;
        }
        else
        {
          desiredSize = invocable.GetPreferredSize(gc, width, myRenderParams, ActiveInvocable.Value==index);
          invocable.Rectangle = new Rectangle(0, y, width, desiredSize.Height);
          y += desiredSize.Height;
        }
      }

      // The scroll range covers the full content, one page is the visible height, and the view
      // restarts at the top.
      if (needsScroll)
      {
        myIgnoreScrollValueChange = true;
        myVScrollBar.Maximum = 0;
        myVScrollBar.Maximum = y;
        myVScrollBar.SmallChange = 19;
        myVScrollBar.LargeChange = Height;
        myVScrollBar.Value = 0;
        myIgnoreScrollValueChange = false;
        myScrollPos = 0;
      }

      // Setting Value here is not suppressed, so it runs ScrollBy. For example, with Height 200
      // and the active row's Bottom at 260, Value becomes 60 and every row moves up by 60.
      if (ActiveInvocable.Value >= 0)
      {
        Rectangle rect = GetInvocable(ActiveInvocable.Value).Rectangle;
        if (myVScrollBar.Visible)
        {
          if (rect.Top < 0)
            myVScrollBar.Value = -rect.Top;
          else if (rect.Bottom > Height)
            myVScrollBar.Value = rect.Bottom - Height;
        }
      }
      else
        NavControl.Hide();

      // A single signature never needs the up/down strip.
      if (InvocablesCount == 1)
        NavControl.Hide();

      myLayoutCount--;
    }

    protected override NavigationControlBase CreateNavControl()
    {
      // The action manager and UI application come from the shell's component container, not from
      // this control's constructor.
      return new UpDownNavigationControl(Shell.Instance.GetComponent<IActionManager>(), Shell.Instance.GetComponent<IUIApplication>());
    }

    private void OnScrollValueChanged(object sender, EventArgs e)
    {
      // Sends only the change since the last applied position. For example, with myScrollPos 40
      // and a new Value of 30, ScrollBy(-10) moves the rows down 10.
      if (!myIgnoreScrollValueChange)
        ScrollBy(myVScrollBar.Value - myScrollPos);
    }

    protected virtual void OnClick(object sender, EventArgs e)
    {
      // The mouse position is taken at click time and mapped to a row; clicks between or outside
      // rows are ignored.
      int index = GetInvocableIndex(PointToClient(Control.MousePosition));
      if (index >= 0)
      {
        ActiveInvocable.Value = index;
        myUsagesCollector?.LogClick();
      }
    }

    void ScrollBy(int dy)
    {
      // Raising the depth blocks any layout triggered by the moves below.
      myLayoutCount++;
      myScrollPos += dy;

      // Every invocable is moved, not only the StartIndex..EndIndex range, so all rectangles stay
      // in one coordinate space.
      for (int i = 0; i < InvocablesCount; i++)
      {
        InvocableControl control = GetInvocable(i);

        Rectangle rect = control.Rectangle;
        control.Rectangle = new Rectangle(rect.Left, rect.Top - dy, rect.Width, rect.Height);
      }

      NavControl.Location = new Point(NavControl.Left, NavControl.Top - dy);

      Invalidate();
      myLayoutCount--;
    }

    /// <summary>
    /// Width is the widest row and height is the sum of row heights plus both margins. For example,
    /// at maxWidth 300 with a 14-pixel strip, the extended row is measured at 286, and its height
    /// is the larger of the row and strip heights.
    /// </summary>
    protected Size GetInvocablesSize(IGraphicsContainer gc, int maxWidth)
    {
      Size size = mySizeCache.GetSize(maxWidth, gc.Dpi());
      if (!size.IsEmpty)
        return size;

      int width = 0;
      int height = GetTopMargin(gc.Dpi());
      for (int index = StartIndex; index < EndIndex; index++)
      {
        InvocableControl invocable = GetInvocable(index);
        if (invocable.IsExtended && InvocablesCount > 1)
        {
          Size navSize = NavControl.GetPreferredSize(index == FirstEnabled, index == LastEnabled);
          // A negative maxWidth is passed through unchanged instead of being reduced by the strip
          // width.
          int invWidth = maxWidth < 0 ? maxWidth : maxWidth - navSize.Width;
          Size invSize = invocable.GetPreferredSize(gc, invWidth, myRenderParams, ActiveInvocable.Value == index);
          width = Math.Max(width, invSize.Width + navSize.Width);
          height += Math.Max(invSize.Height, navSize.Height);
        }
        else
        {
          Size invSize = invocable.GetPreferredSize(gc, maxWidth, myRenderParams, ActiveInvocable.Value == index);
          width = Math.Max(width, invSize.Width);
          height += invSize.Height;
        }
      }

      height += GetBottomMargin(gc.Dpi());

      size = new Size(width, height);
      // The result is stored under the requested width, so a later call with the same width and
      // DPI skips measuring.
      mySizeCache.SetSize(maxWidth, size, gc.Dpi());
      return size;
    }

  }
}
