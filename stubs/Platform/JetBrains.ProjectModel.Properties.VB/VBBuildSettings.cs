// Stand-in for the platform's build settings of a Visual Basic project.
using JetBrains.ProjectModel.Build;
using JetBrains.ProjectModel.Properties.Managed;

namespace JetBrains.ProjectModel.Properties.VB
{
  public class VBBuildSettings : ManagedProjectBuildSettings
  {
    public OptionExplicit OptionExplicit { get; set; }

    public OptionStrict OptionStrict { get; set; }

    public OptionCompare OptionCompare { get; set; }

    public OptionInfer OptionInfer { get; set; }
  }
}
