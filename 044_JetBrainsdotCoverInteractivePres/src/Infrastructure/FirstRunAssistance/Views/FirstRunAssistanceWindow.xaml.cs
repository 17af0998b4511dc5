/*
 * Code-behind for the first-run assistance window; pressing the mouse on the window starts
 * DragMove, so the user can drag it by its body.
 */
using System.Windows;
using System.Windows.Input;

namespace JetBrains.dotCover.Interactive.Presentation.Infrastructure.FirstRunAssistance.Views
{
  public partial class FirstRunAssistanceWindow : Window
  {
    public FirstRunAssistanceWindow()
    {
      InitializeComponent();
    }

    private void WindowMouseDown(object sender, MouseButtonEventArgs e)
    {
      DragMove();
    }
  }
}
