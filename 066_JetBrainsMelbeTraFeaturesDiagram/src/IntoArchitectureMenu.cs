/*
 * Adds diagram entries to two menus. IntoArchitectureMenu appends the project dependency, open
 * architecture graph and type dependency actions to ArchitectureMenu. IntoEmbeddedArchitectureMenu
 * appends the assembly and type dependency actions to EmbeddedArchitectureActionGroup. The type
 * dependencies action appears in both menus.
 */
using JetBrains.MelbeTra.Feature.Services.Menu;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions;
using JetBrains.MelbeTra.Features.Diagramming.Assemblies;
using JetBrains.MelbeTra.Features.Diagramming.Types.Actions;

namespace JetBrains.MelbeTra.Features.Diagramming {
    [ActionGroup(ActionGroupInsertStyles.TopLevelMenu)]
    public class IntoArchitectureMenu : IAction, IInsertLast<ArchitectureMenu> {
        public IntoArchitectureMenu(ShowProjectDependencyGraphAction showProjectDependencyGraphAction, OpenArchitectureGraphAction openArchitectureGraphAction, ShowTypeDependenciesGraphAction openTypeDependencies) {
        }
    }

    [ActionGroup(ActionGroupInsertStyles.TopLevelMenu)]
    public class IntoEmbeddedArchitectureMenu : IAction, IInsertLast<EmbeddedArchitectureActionGroup> {
        public IntoEmbeddedArchitectureMenu(ShowAssemblyDependenciesGraphAction showAssemblyDependenciesGraphAction, ShowTypeDependenciesGraphAction openTypeDependencies) {
        }
    }
}
