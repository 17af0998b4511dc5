/*
 * Two thin wrappers that carry the configurator view model. Their type tells a new configuration
 * apart from an edited one. The wrapped object is set once through the private constructor behind
 * Wrap.
 */
using System.ComponentModel;

namespace JetBrains.dotTrace.Configuration2Xml.Product.ViewModel
{
  public class NewConfigurationWrapperViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public static NewConfigurationWrapperViewModel Wrap(object model) => new NewConfigurationWrapperViewModel(model);

    private NewConfigurationWrapperViewModel(object viewModel)
    {
      ViewModel = viewModel;
    }

    public object ViewModel { get; private set; }
  }

  public class EditConfigurationWrapperViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public static EditConfigurationWrapperViewModel Wrap(object model) => new EditConfigurationWrapperViewModel(model);

    private EditConfigurationWrapperViewModel(object viewModel)
    {
      ViewModel = viewModel;
    }

    public object ViewModel { get; private set; }
  }
}
