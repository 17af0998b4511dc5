using zaldaNia.Algorithms;
using Lang=System;
using Ext=System.Linq;

namespace qAP9
{
	/// <summary>
	/// Class holding context information for one run of orthogonal edge router.
	/// </summary>
	public class QlNU
	{
		private readonly bALm configuration;
		private readonly LqyC graph;
		private readonly klQi graphHelper;
		internal CAMh rlN6;
		private long startTime;
		/// <summary>
		/// Creates a new instance of <see cref="QlNU"/>.
		/// </summary>
		public QlNU(LqyC graph, klQi helper, bALm configuration)
		{
			this.graph = graph;
			IDataProvider visitedProvider = graph.ijb7(vlMK.LlMC);
			if (visitedProvider is CAMh)
			{
				rlN6 = (CAMh) visitedProvider;
				if (rlN6.Get("VISITED") == null)
				{
					rlN6.Set("VISITED", new Lqf3());
				}
			}
			graphHelper = helper;
			this.configuration = configuration;
		}

		/// <summary>
		/// Gets the current graph instance.
		/// </summary>
		public virtual LqyC XjKM
		{
			get
			{
				return graph;
			}
		}

		/// <summary>
		/// Gets the helper instance bound to the graph.
		/// </summary>
		public virtual klQi GYhR()
		{
			return graphHelper;
		}

		/// <summary>
		/// Returns the orthogonal edge router configuration instance.
		/// </summary>
		/// <returns> the current orthogonal edge router configuration instance. </returns>
		public virtual bALm AjcI
		{
			get
			{
				return configuration;
			}
		}

		internal virtual void kYhG(long time)
		{
			startTime = time;
		}

		/// <summary>
		/// Returns the time remaining for the <see cref="AjcI"/> value.
		/// </summary>
		/// <returns> the time remaining for the <see cref="AjcI"/> value. </returns>
		public virtual long iYhj()
		{
			long elapsed = gqw7.d() - startTime;
			return Lang.Math.Max(0L, configuration.WjkU() - elapsed);
		}

		internal virtual FAwc AjkV(Edge edge)
		{
			return Hjkq().c(edge);
		}

		internal virtual eAsJ Hjkq()
		{
			return configuration.Hjkq();
		}
	}
}
