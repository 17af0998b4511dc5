// Stand-in for the platform's base of the build requests' view models: text, tooltip, colour and whether it runs.
using System.Windows.Media;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel.Features.SolutionBuilders.ViewModel
{
  public abstract class BuildRequestViewModelBase : IBuildRequestViewModelBase
  {
    protected BuildRequestViewModelBase(Lifetime lifetime)
    {
      Text = new Property<string>(lifetime, "BuildRequestViewModel.Text");
      ToolTip = new Property<string>(lifetime, "BuildRequestViewModel.ToolTip");
      BackgroundColor = new Property<Color>(lifetime, "BuildRequestViewModel.BackgroundColor");
      IsRunning = new Property<bool>(lifetime, "BuildRequestViewModel.IsRunning");
    }

    public IProperty<string> Text { get; }

    public IProperty<string> ToolTip { get; }

    public IProperty<Color> BackgroundColor { get; }

    public IProperty<bool> IsRunning { get; }
  }
}
