/*
 * Defines the named kinds of type dependency the diagram uses: usage, aggregation and inheritance,
 * each a static instance of this enum-pattern type.
 */
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types
{
    public class TypeDiagramEntity : EnumPattern
    {
        public static TypeDiagramEntity UsageDependency = new TypeDiagramEntity("UsageDependency");
        public static TypeDiagramEntity AggregationDependency = new TypeDiagramEntity("AggregationDependency");
        public static TypeDiagramEntity InheritanceDependency = new TypeDiagramEntity("InheritanceDependency");

        /// <summary>
        /// The constructor is public, so other kinds can be created beyond the three fields.
        /// </summary>
        public TypeDiagramEntity([NotNull] string name)
            : base(name)
        {
        }
    }
}
