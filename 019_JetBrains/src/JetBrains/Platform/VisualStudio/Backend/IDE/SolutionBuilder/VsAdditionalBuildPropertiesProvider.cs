/*
 * Supplies extra build properties to the solution builder by returning whatever dictionary the IDE
 * interop reports, with no state, caching or filtering here.
 */
using System.Collections.Generic;
using JetBrains.Application.Parts;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel.SolutionBuilder;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Services.Interaction;

namespace JetBrains.Platform.VisualStudio.Backend.IDE.SolutionBuilder
{
    [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
    public class VsAdditionalBuildPropertiesProvider : IBuildAdditionalPropertiesProvider
    {
        private readonly IVsSolutionBuilderInterop mySolutionBuilderInterop;

        public VsAdditionalBuildPropertiesProvider(IVsSolutionBuilderInterop solutionBuilderInterop)
        {
            mySolutionBuilderInterop = solutionBuilderInterop;
        }

        /// <summary>
        /// Calls the interop on every request, so the values reflect the IDE at that moment.
        /// </summary>
        public IDictionary<string, string> GetProperties()
        {
            return mySolutionBuilderInterop.GetAdditionalBuildProperties();
        }
    }
}
