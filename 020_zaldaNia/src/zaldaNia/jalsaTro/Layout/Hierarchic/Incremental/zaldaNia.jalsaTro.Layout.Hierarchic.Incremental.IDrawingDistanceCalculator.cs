/*
 * Initialize and Dispose take the same graph, layers and data provider, and GetDistance yields a
 * double for a left and a right node in one ghorrn layer.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IDrawingDistanceCalculator
	{
		void Initialize(LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp);

		double GetDistance(LayoutGraph graph, ghorrn layer, 
			ILayoutDataProvider ldp, 
			zaldaNia.jalsaTro.Algorithms.Node left, zaldaNia.jalsaTro.Algorithms.Node right);

		void Dispose(LayoutGraph graph, ILayerList layers, ILayoutDataProvider ldp);
	}
}
