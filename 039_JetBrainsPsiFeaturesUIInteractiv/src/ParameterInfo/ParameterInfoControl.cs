/*
 * Supplies the concrete window-kind view for a parameter-info view model. All measuring, layout,
 * scrolling and click handling comes from ParameterInfoControlStub; this class only gives the view
 * a concrete, non-abstract type.
 */
using System;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Tooltips;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.ParameterInfo;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Controls;
using JetBrains.UI.Extensions;
using JetBrains.UI.RichText;
using JetBrains.UI.SrcView.Tooltips;
using JetBrains.Util;
using JetBrains.Util.Media;
using JetBrains.Util.NetFX.Interop;
using JetBrains.Util.NetFX.Media.Colors;
using JetBrains.PsiFeatures.UIInteractive.Core.Resources;
using Math = System.Math;

namespace JetBrains.PsiFeatures.UIInteractive.Core.ParameterInfo
{
  /// <summary>
  /// Registers the control as a window-kind view bound to ParameterInfoViewModel.
  /// </summary>
  [View(ViewKind.Window)]
  public class ParameterInfoControl : ParameterInfoControlStub, IView<ParameterInfoViewModel>
  {
    /// <summary>
    /// Passes every dependency unchanged to the base; the usages collector may be null there.
    /// </summary>
    public ParameterInfoControl([NotNull] ParameterInfoViewModel viewModel,
                                IColorThemeManager themeManager, IUIApplicationSimple uiApplication, IShellLocks shellLocks,
                                JetBrains.MelbeTra.Feature.Services.ParameterInfo.ParameterInfoUsagesCollector usagesCollector)
      : base(viewModel, themeManager, uiApplication, shellLocks, usagesCollector)
    {
    }


  }
}
