/*
 * WPF user control registered as the default view for FileHeaderTextViewModel, with its layout
 * defined in the paired XAML markup.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.MelbeTra.Features.Altering.Options.ViewModel;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Altering.Options
{
  [ViewAttribute(ViewKind.Default)]
  public partial class FileHeaderTextView : UserControl, IView<FileHeaderTextViewModel>
  {
    public FileHeaderTextView()
    {
      // Loads the XAML-defined content; without this call the control renders empty.
      InitializeComponent();
    }
  }
}
