// Stand-in for the file header's view model in the code cleanup options (an engine, not rebuilt).
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Features.Altering.Options.ViewModel
{
  public class FileHeaderTextViewModel : AAutomation
  {
  }
}
