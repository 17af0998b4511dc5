/*
 * Declares the polyline router's cell contracts. Listeners hear when a RouterCell is created,
 * split into sub-cells or finalized, and they register on an event source. Obstacle providers and
 * indexes answer per-cell and rectangle queries. A visitor handles each cell entrance together
 * with its intervals.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline {
		public static class CellEvents {
				
				public interface ICellListener {
						
						void OnCellCreated(RouterCell createdCell);
						
						void OnCellSplit(RouterCell cell, IList subCells);
						
						void OnCellFinalized(RouterCell finalizedCell);
				}
		}
		
		public enum TurnType : sbyte {
				Straight = 0,
				StraightBending = 1,
				Bending = 2,
				UTurn = 3,
				End = 4,
		}
		
		/// <summary>
		/// On top of a plain provider, the index adds Initialize with the obstacle list and bounds,
		/// a per-obstacle Query, and Clear.
		/// </summary>
		public interface IObstacleIndex : IObstacleProvider {
				
				void Initialize(IList obstacles, Rectangle2D bounds);
				
				IList GetCellObstacles(RouterCell cell);
				
				IList Query(PolylineObstacle obstacle);
				
				void Clear();
		}
		
		public interface IEntranceVisitor {
				
				void HandleEntrance(CellEntrance currentEntrance, RouterCell enteredCell, EntranceInterval commonInterval, IList allEnterIntervals, EntranceContext context);
		}
		
		public interface IObstacleProvider {
				
				IList GetObstacles(RouterCell cell);
				
				IList Query(Rectangle2D rect);
				
				Rectangle2D Bounds { get; }
		}
		
		public interface ICellEventSource {
				
				void AddListener(CellEvents.ICellListener listener);
				
				void RemoveListener(CellEvents.ICellListener listener);
		}
		
		public enum ExtremeSelection : sbyte {
				Min = -1,
				Max = 1,
				Any = 0,
		}
		
		/// <summary>
		/// Every router stage is itself a cell listener, so it can be added to an ICellEventSource;
		/// it is configured with a PolylineConfiguration and a GraphPartition.
		/// </summary>
		public interface IPolylineRouterStage : CellEvents.ICellListener {
				
				void Configure(PolylineConfiguration configuration, GraphPartition graphPartition);
				
				void Reset();
		}
}
