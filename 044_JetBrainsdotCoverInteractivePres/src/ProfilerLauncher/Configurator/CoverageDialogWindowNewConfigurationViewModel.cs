/*
 * Window view model for the dialog that builds a new coverage configuration. It wraps the
 * configurator view model as Content and gives the lifetime and close signal to the
 * HostWindowViewModel base. Construction goes only through Wrap, which sets the title.
 */
using JetBrains.Annotations;
using JetBrains.Profiler.Editor.Windows.WPF.ViewModels;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Common.Util.ViewModel.ModalWindows.Impl;

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Configurator
{
  public class CoverageDialogWindowNewConfigurationViewModel : HostWindowViewModel
  {
    public static CoverageDialogWindowNewConfigurationViewModel Wrap(Lifetime lifetime, object content, ISignal<bool> closeSignal, string title)
    {
      var viewModel = new CoverageDialogWindowNewConfigurationViewModel(lifetime, content, closeSignal);
      viewModel.Title = title;
      return viewModel;
    }
    
    private CoverageDialogWindowNewConfigurationViewModel(
      Lifetime lifetime, 
      [NotNull] object content, 
      [NotNull] ISignal<bool> closeWindowSignal) : base(lifetime, closeWindowSignal)
    {
      // Null content throws. The close signal is passed on without a check here.
      Content = content ?? throw new System.ArgumentNullException(nameof(content));
    }

    public object Content { get; private set; }
  }
}
