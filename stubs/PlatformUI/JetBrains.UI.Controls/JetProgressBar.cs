// Stand-in for the platform's WPF progress bar.
using System.Windows.Controls;

namespace JetBrains.UI.Controls
{
  public class JetProgressBar : ProgressBar
  {
  }
}
