using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Describes a component that processes the layers of a graph.
	/// </summary>
	public interface ILayerPreprocessor
	{
		/// <summary>
		/// Runs over the layers after they exist and before later steps use them.
		/// </summary>
		void PreprocessLayers( Graph2 graph, ILayerList layers, ILayoutDataProvider ldp );
	}
}
