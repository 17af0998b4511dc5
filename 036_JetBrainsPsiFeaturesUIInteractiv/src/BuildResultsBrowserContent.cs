/*
 * Record pairing a build results browser with its tool window instance as automation content,
 * whose PrintMembers puts both values into the record's ToString text.
 */
using System.Text;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.UI.Wpf;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder;

public sealed record BuildResultsBrowserContent(
    BuildResultsBrowser BuildResultsBrowser,
    ToolWindowInstance ToolWindowInstance) : AAutomationRecord
{
    protected override bool PrintMembers(StringBuilder builder)
    {
        // A separator is added only when the base record printed something, so the text never
        // starts with a stray comma.
        if (base.PrintMembers(builder)) builder.Append(", ");

        builder.Append("BuildResultsBrowser = ");
        builder.Append(BuildResultsBrowser);
        builder.Append(", ToolWindowInstance = ");
        builder.Append(ToolWindowInstance);
        return true;
    }
}
