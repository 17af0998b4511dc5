/*
 * Shows the TypeScript naming options page; its constructor only calls InitializeComponent to
 * build the view.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.MelbeTra.Feature.Services.JavaScript.Naming;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Naming.JavaScript
{
  [View]
  public partial class TypeScriptNamingOptionsPageView : IView<TsNamingOptionsPage>
  {
    public TypeScriptNamingOptionsPageView()
    {
      InitializeComponent();
    }
  }
}
