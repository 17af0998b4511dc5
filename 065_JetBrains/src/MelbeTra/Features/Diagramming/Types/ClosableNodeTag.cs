/*
 * Gives a diagram element a remove command: each read of OnRemove builds a new command that, when
 * run, fires the wrapper's item-deleted signal with an array holding just that element. Dispose
 * clears both references, so the command must only run before disposal.
 */
using System;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
    public class ClosableNodeTag : AAutomation, IClosableNode, IDisposable
    {
        private IDiagramGraphElement myDiagramGraphElement;
        private TypeDependenciesDiagramWrapper myTypeDependenciesDiagramWrapper;

        public ClosableNodeTag([NotNull] IDiagramGraphElement diagramGraphElement, [NotNull] TypeDependenciesDiagramWrapper typeDependenciesDiagramWrapper)
        {
            myDiagramGraphElement = diagramGraphElement;
            myTypeDependenciesDiagramWrapper = typeDependenciesDiagramWrapper;
        }

        /// <summary>
        /// The lambda reads the fields when the command executes, not when it is created, so it
        /// sees whatever the fields hold at that moment.
        /// </summary>
        public ICommand OnRemove => new SimpleCommand(() => myTypeDependenciesDiagramWrapper.ItemDeletedSignal.Fire(new[] {myDiagramGraphElement}), true);

        public void Dispose()
        {
            myTypeDependenciesDiagramWrapper = null;
            myDiagramGraphElement = null;
        }
    }
}
