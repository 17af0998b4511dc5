using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.ExternalSources.Generation;

namespace JetBrains.PsiFeatures.UIInteractive.Features.ExternalSources.Generation
{
  /// <summary>
  /// The generation pane's view: what the generation manager is generating now, kept up to date for the lifetime given,
  /// in the theme's look.
  /// </summary>
  public class GenerationView : UserControl
  {
    public GenerationView([NotNull] Lifetime lifetime, [NotNull] GenerationManager generationManager, [NotNull] ITheming theming)
    {
      var status = new TextBlock {Text = generationManager.Status.Value};
      generationManager.Status.Change.Advise(lifetime, value => Dispatcher.BeginInvoke(new System.Action(() => status.Text = value)));
      Content = status;
      theming.PrepareFrameworkElement(this);
    }
  }
}
