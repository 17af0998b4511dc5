/*
 * Wraps a balloon's content in a borderless WinForms form that reports its own preferred size to a
 * popup layout. The content is adapted from an either-style control with automation-registry
 * support and sits in a single auto-sizing table cell. Each time the content changes size, its
 * preferred size (or its actual size when that is empty) is stored and WantsResize fires, so a
 * listener can ask GetDesiredSize again. SetLayout does nothing, and painting adds a raised 3D
 * edge around the client area.
 */
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.DataContext;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI;
using JetBrains.UI.Controls;
using JetBrains.UI.SrcView.Controls;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;
using JetBrains.Util;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  internal class BalloonForm : OwnedForm, IConstrainableControl
  {
    /// <summary>
    /// Last size measured from the content. GetDesiredSize only reads this value and never
    /// measures, so it must be set before the first layout query; the constructor does this through
    /// Resize.
    /// </summary>
    private Size myDesiredSizeSnapshot;

    /// <summary>
    /// Fires after the snapshot has been updated, so handlers that call GetDesiredSize see the new
    /// size.
    /// </summary>
    public ISimpleSignal WantsResize { get; } = new SimpleSignal(nameof(WantsResize));

    public BalloonForm(BeBalloon uiElement, [CanBeNull] IWin32Window owner, Lifetime lifetime,
      IAutomationViewsRegistry registry, DataContexts contexts) : base(owner)
    {
      InitView();
      InitControls(uiElement, lifetime, registry, contexts);
    }

    private void InitView()
    {
      FormBorderStyle = FormBorderStyle.None;
    }

    private void InitControls(BeBalloon balloon, Lifetime lifeValue,
      IAutomationViewsRegistry automationViewsRegistry, DataContexts dataContexts)
    {
      // Layout stays suspended while the wrapper and content are added, and resumes at the end of
      // this method.
      SuspendLayout();

      // It's here because popup menu needs it to render itself correctly. In fact, we wrap contents in 2 times.
      Margin = new Padding(0, 0, 0, 0);
      Padding = new Padding(0, 0, 0, 0);

      // A one-cell table that grows and shrinks with its child, so the content's natural size
      // decides the form's layout.
      var outerWrapper = new TableLayoutPanel
      {
        AutoSize = true,
        Margin = new Padding(0, 0, 0, 0),
        Padding = new Padding(0, 0, 0, 0),
        AutoSizeMode = AutoSizeMode.GrowAndShrink,
        Dock = DockStyle.Fill
      };
      Controls.Add(outerWrapper);

      outerWrapper.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
      outerWrapper.RowStyles.Add(new RowStyle(SizeType.AutoSize));

      var content = new EitherControl(balloon.Content);
      
      var control = EitherControlEx.GetWinFormsControlWithViewsRegistrySupport(content, lifeValue,
        automationViewsRegistry, dataContexts);

      void Resize()
      {
        var controlSize = control.Size;
        // Example: a control whose PreferredSize is 0x0 but whose Size is 200x40 stores 200x40.
        myDesiredSizeSnapshot = control.PreferredSize.IsEmpty ? controlSize : control.PreferredSize;
        WantsResize.Fire();
      }

      // Reading Handle creates the native control before it is measured and added.
      if (!control.IsHandleCreated)
      {
        // MelbeTra disable once UnusedVariable
        var _ = control.Handle;
      }

      control.Margin = new Padding(0, 0, 0, 0);
      outerWrapper.Controls.Add(control);
      // Runs once at construction, then again whenever the content changes its size.
      Resize();
      control.SizeChanged += (sender, args) => Resize();
      ResumeLayout();
    }

    public bool AutoActivate { get; set; }

    /// <summary>
    /// Answers from the cached snapshot, with the limit applied through Constrained; the graphics
    /// container is not used.
    /// </summary>
    public Size GetDesiredSize(IGraphicsContainer gc, Size limit) =>
      myDesiredSizeSnapshot.Constrained(limit);

    /// <summary>
    /// Ignores the layout result; nothing in this class reacts to it.
    /// </summary>
    public void SetLayout(LayoutResult layout)
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // The edge is drawn after base painting so it sits on top of the background; with no border
      // style set, it is the form's only frame.
      ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.RaisedOuter);
    }
  }
}
