using zaldaNia.jalsaTro.Util;
namespace zaldaNia.jalsaTro.Layout.Router.Polyline{public interface IPolylineRoutingStage:PolylineCellEvents.ICellListener{void ConfigureRouting(RouterConfiguration configuration,PartitionGraph graphPartition);void FinishRouting();}}
