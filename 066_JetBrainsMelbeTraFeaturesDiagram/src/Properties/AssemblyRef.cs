/*
 * Declares a class whose constructor takes a ServicesNavigationThemedIcons value and discards it.
 */
using JetBrains.Annotations;
using JetBrains.MelbeTra.Feature.Services.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Properties
{
    [UsedImplicitly]
    internal class AssemblyRef
    {
        /// <summary>
        /// The parameter is neither stored nor used.
        /// </summary>
        public AssemblyRef(ServicesNavigationThemedIcons refs)
        {

        }
    }
}
