/*
 * Places layered nodes; the second overload also takes an ICrossingCostCalculator, passed in as
 * the drawing-distance calculator.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IIncrementalPlacer
	{
		void Place(rcfjphdgcmr graph, IIncrementalInfoProvider layoutDataProvider, ILayerList layers);

		void PlaceWithDistances(rcfjphdgcmr graph, IIncrementalInfoProvider layoutDataProvider, ILayerList layers, ICrossingCostCalculator drawingDistanceCalculator);
	}
}
