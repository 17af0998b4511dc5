using DevExpress.XtraEditors;
using JetBrains.Application.UI.Components.Theming;

namespace JetBrains.PsiFeatures.UIInteractive.Core.DevExpressTreeView
{
  /// <summary>
  /// The split container of the features' views, over DevExpress's, kept in the theme's look.
  /// </summary>
  public class SplittedContainer : SplitContainerControl
  {
    public SplittedContainer(ITheming theming)
    {
    }
  }
}
