/*
 * Holds grid settings for edge routing and pushes each value into the path search, channel and
 * other strategy objects set up in the constructor. This keeps those strategies in step with
 * gridSize and aspectRatio.
 */
using zaldaNia.Layout.Router.Polyline;
namespace qAP9
{
	public class GridEdgeRouterSettings : elqI
	{
		internal double aspectRatio;
		internal int gridSize;
		internal int minimumNodeDistance;
		internal int minimumEdgeDistance;
		public GridEdgeRouterSettings()
		{
			Alqz limits = new pllp(0, int.MaxValue);
			WjIP = limits;
			YldG pathSearch = new YldG();
			pathSearch.BYGi(true);
			pathSearch.yYRI(Qlc8.Balanced);
			fjMc = pathSearch;
			yllH channelStrategy = new SllF(null);
			MjIu = channelStrategy;
			ijI1 = new bllV(null);
			// The setters run after the strategies are assigned, because they write into those
			// objects.
			SetAspectRatio(1d);
			SetGridSize(20);
		}
		public virtual int GetGridSize()
		{
			return gridSize;
		}
		public virtual void SetGridSize(int size)
		{
			if (size < 1)
			{
				throw new System.ArgumentException("Illegal value for grid size: " + size);
			}
			gridSize = size;
			// Only strategies of the expected types are updated. A size of 20 sets the path search
			// to 20 and the channel strategy to 40 and 20.
			if (fjMc is YldG)
			{
				((YldG)fjMc).djg3(size);
			}
			if (MjIu is SllF)
			{
				((SllF)MjIu).a().Kjgm(2 * size);
				((SllF)MjIu).a().djg3(size);
			}
			RllA strategy = ijI1;
			if (strategy is BllO)
			{
				((BllO)strategy).b().mjkI = new Grid(0d, 0d, size);
			}
			else
			{
				if (strategy is bllV)
				{
					((bllV)strategy).a(0.125);
				}
			}
		}
		public virtual double GetAspectRatio()
		{
			return aspectRatio;
		}
		public virtual void SetAspectRatio(double ratio)
		{
			if (ratio <= 0d)
			{
				throw new System.ArgumentException("Aspect ratio must be greater than zero: " + ratio);
			}
			aspectRatio = ratio;
			// The ratio goes into the channel strategy as the pair (ratio, 1); other strategy
			// types are not touched.
			if (MjIu is SllF)
			{
				((SllF)MjIu).a().rjxz = new Bhm5(ratio, 1d);
			}
			RllA strategy = ijI1;
			if (strategy is bllV)
			{
				((bllV)strategy).a(0.125);
			}
		}
	}
}
