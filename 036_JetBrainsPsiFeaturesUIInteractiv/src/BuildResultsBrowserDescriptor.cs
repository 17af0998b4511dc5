/*
 * Tool window descriptor subclass whose empty constructor adds no setup beyond its base class.
 */
using JetBrains.Application;
using JetBrains.Application.UI.ToolWindowManagement;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder;

public class BuildResultsBrowserDescriptor : ToolWindowDescriptor
{
    public BuildResultsBrowserDescriptor()
    {
    }
}
