using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Feature.Services.ParameterInfo;
using JetBrains.UI.RichText;
using JetBrains.Util.Interop;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.PsiFeatures.UIInteractive.Core.ParameterInfo
{
  /// <summary>
  /// The popup's control of a parameter info view model: one invocable control per candidate (enabled where the
  /// candidate fits the call, extended while it is the active one, showing the argument at the caret and the named
  /// arguments), the navigation control that moves between the enabled candidates, and the measuring, layout and
  /// painting that the views do their own way.
  /// </summary>
  public abstract class ParameterInfoControlBase : UserControl
  {
    protected readonly IColorThemeManager myThemeManager;
    protected readonly IShellLocks myShellLocks;
    protected readonly RenderParams myRenderParams = new RenderParams();
    protected readonly NavigationControlBase myNavControl;
    private readonly List<InvocableControl> myInvocables = new List<InvocableControl>();
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();

    protected ParameterInfoControlBase(ParameterInfoViewModel viewModel, IColorThemeManager themeManager, IUIApplicationSimple uiApplication,
      IShellLocks shellLocks)
    {
      ViewModel = viewModel;
      myThemeManager = themeManager;
      myShellLocks = shellLocks;
      for (var index = 0; index < viewModel.Candidates.Count; index++)
        myInvocables.Add(new InvocableControl(viewModel.Candidates[index], themeManager, viewModel.Settings, shellLocks)
        {
          IsEnabled = viewModel.IsCandidateEnabled(index),
          IsExtended = index == viewModel.ActiveSignature.Value,
          ActiveParameter = viewModel.ActiveParameter.Value,
          NamedArguments = viewModel.NamedArguments.Value
        });

      myNavControl = CreateNavControl();
      myNavControl.UpClick += (sender, args) => SelectEnabled(ActiveInvocable.Value, -1);
      myNavControl.DownClick += (sender, args) => SelectEnabled(ActiveInvocable.Value, +1);

      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
      ActiveInvocable.Change.Advise(myLifetime.Lifetime, args =>
      {
        if (args.HasOld)
          UsingGraphics(gc => OnActiveSignatureChanged(gc, args.Old, args.New));
      });
      viewModel.ActiveParameter.Change.Advise(myLifetime.Lifetime, args => Update(invocable => invocable.ActiveParameter = args.New));
      viewModel.NamedArguments.Change.Advise(myLifetime.Lifetime, args => Update(invocable => invocable.NamedArguments = args.New));
    }

    public ParameterInfoViewModel ViewModel { get; }

    /// <summary>The index of the candidate shown extended: the view model's chosen signature.</summary>
    public IProperty<int> ActiveInvocable => ViewModel.ActiveSignature;

    public int InvocablesCount => myInvocables.Count;

    public InvocableControl GetInvocable(int index) => myInvocables[index];

    /// <summary>The first of the candidates shown.</summary>
    protected virtual int StartIndex => 0;

    /// <summary>After the last of the candidates shown.</summary>
    protected virtual int EndIndex => InvocablesCount;

    protected int FirstEnabled => myInvocables.FindIndex(invocable => invocable.IsEnabled);

    protected int LastEnabled => myInvocables.FindLastIndex(invocable => invocable.IsEnabled);

    /// <summary>The shown candidate under the point; -1 for none.</summary>
    public int GetInvocableIndex(Point point)
    {
      for (var index = StartIndex; index < EndIndex; index++)
        if (myInvocables[index].Rectangle.Contains(point))
          return index;
      return -1;
    }

    protected virtual int GetTopMargin(DpiResolution dpi) => 0;

    protected virtual int GetBottomMargin(DpiResolution dpi) => 0;

    /// <summary>The widest the popup grows: 600 device-independent pixels.</summary>
    protected int GetMaximumWidthPhysical(DpiResolution dpi) => (int) Math.Round(600 * dpi.DpiX / 96.0);

    public abstract Size GetDesiredSize(IGraphicsContainer gc, Size limit);

    protected abstract void PaintInvocables(IGraphicsContainer gc);

    protected abstract void LayoutControls(IGraphicsContainer gc);

    protected abstract NavigationControlBase CreateNavControl();

    /// <summary>Takes the size the content wants, within the widest the popup grows, and lays it out again.</summary>
    protected virtual void RecalculateSize(IGraphicsContainer gc)
    {
      Size = GetDesiredSize(gc, new Size(GetMaximumWidthPhysical(gc.Dpi()), 0));
      LayoutControls(gc);
    }

    /// <summary>The newly chosen candidate is shown extended, the old one collapsed, and the content measured again.</summary>
    protected virtual void OnActiveSignatureChanged(IGraphicsContainer gc, int oldSignature, int newSignature)
    {
      for (var index = 0; index < myInvocables.Count; index++)
        myInvocables[index].IsExtended = index == newSignature;
      RecalculateSize(gc);
      Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      using (var gc = GraphicsContainers.FromGraphics(e.Graphics, e.Graphics.Dpi()))
        PaintInvocables(gc);
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      UsingGraphics(LayoutControls);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        myLifetime.Terminate();
      base.Dispose(disposing);
    }

    private void Update(Action<InvocableControl> change)
    {
      myInvocables.ForEach(change);
      UsingGraphics(RecalculateSize);
      Invalidate();
    }

    /// <summary>Chooses the next enabled candidate in the direction, where there is one.</summary>
    private void SelectEnabled(int from, int step)
    {
      for (var index = from + step; index >= 0 && index < myInvocables.Count; index += step)
        if (ViewModel.CanSelectSignature(index))
        {
          ActiveInvocable.Value = index;
          return;
        }
    }

    private void UsingGraphics(Action<IGraphicsContainer> action)
    {
      using (var graphics = CreateGraphics())
      using (var gc = GraphicsContainers.FromGraphics(graphics, graphics.Dpi()))
        action(gc);
    }
  }
}
