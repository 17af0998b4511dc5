using System;
using System.Windows.Automation;
using System.Windows.Controls;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.View
{
  /// <summary>
  /// Wrapers a view model and incapsulates the logic of rendering its view
  /// </summary>
  internal class ProjectViewModelAndView
  {
    public ProjectRequestAdaptedViewModel ViewModel { get; }
    public Lazy<ContentPresenter> LazyView { get; }

    public ProjectViewModelAndView(Lazy<ContentPresenter> lazyView, ProjectRequestAdaptedViewModel viewModel)
    {
      LazyView = lazyView;
      ViewModel = viewModel;
    }
  }
}
