/*
 * Two concrete navigation actions that differ only in direction: one moves the caret to the next
 * uncovered statement, the other to the previous one, and both wrap around the document ends. Each
 * binds Control+Alt+K followed by a second key.
 */
using JetBrains.Application.UI.ActionSystem.Text;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary.Actions
{
    [Action("Goto Next Uncovered Statement", VsShortcuts = new[] {"Control+Alt+K N", "Control+Alt+K Control+Alt+N" }, IdeaShortcuts = new[] { "Control+Alt+K N", "Control+Alt+K Control+Alt+N" })]
    // MelbeTra disable once UnusedMember.Global
    internal class GotoNextUncoveredStatementAction : GotoUncoveredStatementActionBase
    {
        // Next makes the base class search forward from the caret and wrap to the first statement.
        protected override GotoStatementDirection Direction
        {
            get { return GotoStatementDirection.Next; }
        }
    }

    [Action("Goto Previous Uncovered Statement", VsShortcuts = new[] { "Control+Alt+K U", "Control+Alt+K Control+Alt+U" }, IdeaShortcuts = new[] { "Control+Alt+K U", "Control+Alt+K Control+Alt+U" })]
    // MelbeTra disable once UnusedMember.Global
    internal class GotoPreviousUncoveredStatementAction : GotoUncoveredStatementActionBase
    {
        // Previous makes the base class search backward from the caret and wrap to the last
        // statement.
        protected override GotoStatementDirection Direction
        {
            get { return GotoStatementDirection.Previous; }
        }
    }
}
