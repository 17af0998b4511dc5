// Stand-in for the language engine's helpers of configuring the formatting settings (an engine, not rebuilt): the view
// model of the dialog, made for the context.
using System;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Intentions.Formatting
{
  public static class ConfigureFormattingUtils
  {
    public static TViewModel ConstructViewModel<TViewModel>(ISolution solution, IConfigureFormatContext context)
      where TViewModel : ConfigureFormatViewModel =>
      (TViewModel) Activator.CreateInstance(typeof(TViewModel), solution, context);
  }
}
