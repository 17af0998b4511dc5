// Stand-in for the product's view model of the internal task monitor (an engine's monitor, not rebuilt): the tasks
// that run now, by name.
using System.Collections.ObjectModel;
using JetBrains.Application;

namespace JetBrains.MelbeTra.Features.Internal.Performance
{
  [ShellComponent]
  public class TaskMonitorViewModel
  {
    public ObservableCollection<string> RunningTasks { get; } = new ObservableCollection<string>();
  }
}
