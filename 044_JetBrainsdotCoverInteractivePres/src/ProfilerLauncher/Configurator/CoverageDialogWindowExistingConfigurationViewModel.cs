/*
 * Window view model for the dialog that edits an existing coverage configuration. It holds the
 * configurator view model as Content and gives the lifetime and close signal to the
 * HostWindowViewModel base. Instances are made only through Wrap, which also sets the title.
 */
using JetBrains.Annotations;
using JetBrains.Profiler.Editor.Windows.WPF.ViewModels;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Common.Util.ViewModel.ModalWindows.Impl;

namespace JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Configurator
{
  public class CoverageDialogWindowExistingConfigurationViewModel : HostWindowViewModel
  {
    public static CoverageDialogWindowExistingConfigurationViewModel Wrap(Lifetime lifetime, object content, ISignal<bool> closeSignal, string title)
    {
      var viewModel = new CoverageDialogWindowExistingConfigurationViewModel(lifetime, content, closeSignal);
      viewModel.Title = title;
      return viewModel;
    }
    
    private CoverageDialogWindowExistingConfigurationViewModel(
      Lifetime lifetime, 
      [NotNull] object content, 
      [NotNull] ISignal<bool> closeWindowSignal) : base(lifetime, closeWindowSignal)
    {
      // Null content throws. The close signal is passed to the base without a check here.
      Content = content ?? throw new System.ArgumentNullException(nameof(content));
    }

    public object Content { get; private set; }
  }
}
