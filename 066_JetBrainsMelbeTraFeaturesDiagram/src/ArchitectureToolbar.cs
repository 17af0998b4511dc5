
/*
 * Declares an architecture toolbar group whose parameterless constructor gives it no member
 * actions.
 */
namespace JetBrains.MelbeTra.Features.Diagramming {
    [ActionGroup("ArchitectureToolbar", ActionGroupInsertStyles.TopLevelBeforeFirstNonTopLevel, Id = 4078, Text = "ArchitectureToolbar")]
    public class ArchitectureToolbar : IAction {
        public ArchitectureToolbar() {
        }
    }
}
