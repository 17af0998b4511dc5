/*
 * Builds a WinForms control from the popup's content through the views registry and fills the form
 * with it. The popup layouter asks GetDesiredSize for a size, and whenever the inner control
 * resizes, WantsResize tells the layouter to ask again.
 */
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.SrcView.Controls;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Interop.GraphicsContainers;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  /// <summary>
  /// Borderless popup content for a popup of the UI automation: the view of its content, whose size it reports to the
  /// popup layouter.
  /// </summary>
  internal class PopupForm : OwnedForm, IConstrainableControl
  {
    private readonly Control myControl;

    public ISimpleSignal WantsResize { get; } = new SimpleSignal(nameof(WantsResize));

    public PopupForm(BePopup uiElement, [CanBeNull] IWin32Window owner, Lifetime lifetime,
      IAutomationViewsRegistry registry, DataContexts contexts) : base(owner)
    {
      // No border, margin or padding, so the form's size is exactly its content's size.
      FormBorderStyle = FormBorderStyle.None;
      Margin = new Padding(0);
      Padding = new Padding(0);
      myControl = EitherControlEx.GetWinFormsControlWithViewsRegistrySupport(new EitherControl(uiElement.Content), lifetime,
        registry, contexts);
      myControl.Dock = DockStyle.Fill;
      Controls.Add(myControl);
      // Any resize of the content, including one from its own layout, asks the layouter to lay the
      // popup out again.
      myControl.SizeChanged += (sender, args) => WantsResize.Fire();
    }

    public bool AutoActivate { get; set; }

    /// <summary>
    /// A control whose PreferredSize is empty (0×0) reports its current Size instead; the result is
    /// then constrained to the limit.
    /// </summary>
    public Size GetDesiredSize(IGraphicsContainer gc, Size limit) =>
      (myControl.PreferredSize.IsEmpty ? myControl.Size : myControl.PreferredSize).Constrained(limit);

    public void SetLayout(LayoutResult layout)
    {
    }
  }
}
