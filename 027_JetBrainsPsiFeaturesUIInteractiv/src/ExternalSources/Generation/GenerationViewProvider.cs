/*
 * Supplies the shell-wide view behind GenerationViewProviderStub: each Create call builds a new
 * GenerationView bound to the caller's lifetime and generation manager, sharing the theming
 * service captured once at construction.
 */
using System.Windows.Controls;
using JetBrains.Application;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.ExternalSources.Generation;
using JetBrains.MelbeTra.ExternalSources.Generation.ToolWindow;

namespace JetBrains.PsiFeatures.UIInteractive.Features.ExternalSources.Generation;

[ShellComponent]
public class GenerationViewProvider : GenerationViewProviderStub
{
  private readonly ITheming myTheming;

  public GenerationViewProvider(ITheming theming)
  {
    myTheming = theming;
  }

  public override UserControl Create(Lifetime lifetime, GenerationManager generationManager)
  {
    return new GenerationView(lifetime, generationManager, myTheming);
  }
}
