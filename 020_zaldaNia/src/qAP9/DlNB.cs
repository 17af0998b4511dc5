using Lang=System;
using zaldaNia.Algorithms;
using System.Collections.Generic;
using Ext=System.Linq;


namespace qAP9
{
	/// <summary>
	/// Class representing the current routing context.
	/// <para/>
	/// For each routing operation the current context is refreshed in order for the
	/// various parts of the orthogonal edge router to obtain the necessary information in
	/// an efficient way.
	/// </summary>
	public class DlNB
	{
		private readonly vlMK step;
		private readonly QlNU context;
		private readonly double boundsExtent;
		private readonly NlNJ pathHandler;
		private Phhn edgesToRoute;
		private Edge edge;
		private iACM request;
		private Iqap sourceSet;
		private Iqap targetSet;
		private lqaY sourceList;
		private lqaY targetList;
		private wlMu sourceArray;
		private wlMu targetArray;
		private qAKz portData;
		private long firstTimestamp;
		private long secondTimestamp;
		private bool stateFlag;
		protected internal DlNB(vlMK step, QlNU context)
		{
			this.step = step;
			this.context = context;
			vAxE bounds = context.AjcI.ijcp.hj80();
			boundsExtent = bounds.Width + bounds.Height;
			pathHandler = new NlNJ(context);
		}

		/// <summary>
		/// Returns the routing step that has been requested.
		/// </summary>
		/// <returns> the routing step currently requested. </returns>
		public virtual vlMK wYhY
		{
			get
			{
				return step;
			}
		}

		/// <summary>
		/// Returns the current routing context.
		/// </summary>
		/// <returns> the current routing context. </returns>
		public virtual QlNU XjNv()
		{
			return context;
		}

		/// <summary>
		/// Returns the edges that are to be rerouted.
		/// </summary>
		/// <returns> the edges to be rerouted. </returns>
		public virtual fqJR cjbJ()
		{
			return edgesToRoute.thhs();
		}

		/// <summary>
		/// Sets the edges to be rerouted. </summary>
		protected internal virtual void zYh3(Phhn edges)
		{
			edgesToRoute = edges;
		}

		/// <summary>
		/// Returns the edge to be rerouted or <code>null</code> if there is no such edge
		/// involved.
		/// </summary>
		/// <returns> the edge to be rerouted or <code>null</code>. </returns>
		public virtual Edge RYh1()
		{
			return edge;
		}

		/// <summary>
		/// Sets the edge to be rerouted.
		/// </summary>
		/// <param name="edge"> the edge to be rerouted. </param>
		protected internal virtual void OYhm(Edge edge)
		{
			this.edge = edge;
			portData = context.AjcI.Ljk0(edge);
		}

		/// <summary>
		/// Returns the current routing request instance describing what should be done by the
		/// router.
		/// </summary>
		/// <returns> the <see cref="iACM"/> instance describing the layout request. </returns>
		public virtual iACM gYh9()
		{
			if (request == null)
			{
				throw new Lang.InvalidOperationException("Request is null");
			}
			return request;
		}

		/// <summary>
		/// Sets the routing request.
		/// </summary>
		/// <param name="request"> the routing request to be fulfilled. </param>
		protected internal virtual void gYhU(iACM request)
		{
			this.request = request;
			Cl2s handler = context.AjcI.ijcp.Ujc9();
			IList<object> sourceLocators = handler.kYqO(request.Xj78);
			BYhc(sourceLocators.Count);
			IList<object> targetLocators;
			for (int i = 0; i < sourceLocators.Count; i++)
			{
				wlMu locator = (wlMu) sourceLocators[i];
				sourceList.a(locator);
				sourceSet.b(locator);
			}
			targetLocators = handler.kYqO(request.Target);
			hYhd(targetLocators.Count);
			for (int j = 0; j < targetLocators.Count; j++)
			{
				wlMu locator = (wlMu) targetLocators[j];
				targetList.a(locator);
				targetSet.b(locator);
			}
			portData = request.lj74();
			if (request.AjkV() != null)
			{
				request.AjkV().b();
			}
		}

		internal virtual aACe pYqn(Edge edge)
		{
			return XjNv().Hjkq().a(edge, XjNv().AjcI.ijcp);
		}

		internal virtual aACe CYhF()
		{
			return pYqn(RYh1());
		}

		/// <summary>
		/// Returns the docking information of the routing edge or <code>null</code> if no
		/// docking information is provided.
		/// </summary>
		/// <returns> the docking information or <code>null</code>. </returns>
		public virtual qAKz NYh0()
		{
			return portData;
		}

		/// <summary>
		/// Gets the number of possible sources.
		/// </summary>
		/// <returns> the number of sources. </returns>
		public virtual int qYh6()
		{
			return sourceList.a();
		}

		/// <summary>
		/// Adds a source.
		/// </summary>
		public virtual void RYhv(wlMu locator)
		{
			if (!wYhE(locator))
			{
				sourceSet.b(locator);
				sourceList.a(locator);
				sourceArray = null;
			}
		}

		/// <summary>
		/// Gets a source by its index. Possible values for <code>index</code> are
		/// 
		/// <pre>
		/// 0 &lt;= index &lt; <see cref="qYh6()"/>
		/// </pre>
		/// </summary>
		public virtual wlMu YYhB(int index)
		{
			return (wlMu) sourceList.b(index);
		}

		/// <summary>
		/// Gets whether the given port locator is a source.
		/// </summary>
		public virtual bool wYhE(wlMu locator)
		{
			return sourceSet.c(locator);
		}

		/// <summary>
		/// Returns the sources of this context.
		/// <para/>
		/// These are the sources of any requested route.
		/// </summary>
		/// <returns> the sources of this context. </returns>
		public virtual wlMu wYh2()
		{
			if (sourceArray == null)
			{
				sourceArray = wlMu.a(sourceList);
			}
			return sourceArray;
		}

		/// <summary>
		/// Gets the number of possible targets.
		/// </summary>
		/// <returns> the number of targets. </returns>
		public virtual int DYhb()
		{
			return targetList.a();
		}

		/// <summary>
		/// Adds a target. </summary>
		public virtual void uYhi(wlMu locator)
		{
			if (!targetSet.c(locator))
			{
				targetSet.b(locator);
				targetList.a(locator);
				targetArray = null;
			}
		}

		/// <summary>
		/// Gets a target by its index.
		/// <para/>
		/// Possible values for <code>index</code> are
		/// 
		/// <pre>
		/// 0 &lt;= index &lt; <see cref="DYhb()"/>
		/// </pre>
		/// </summary>
		public virtual wlMu pYhM(int index)
		{
			return (wlMu) targetList.b(index);
		}

		/// <summary>
		/// Gets whether the given port locator is a target.
		/// </summary>
		public virtual bool yYhN(wlMu locator)
		{
			return targetSet.c(locator);
		}

		/// <summary>
		/// Gets the targets of the route.
		/// </summary>
		public virtual wlMu pYhk()
		{
			if (targetArray == null)
			{
				targetArray = wlMu.a(targetList);
			}
			return targetArray;
		}

		/// <summary>
		/// Initializes the sources list within this context.
		/// </summary>
		internal virtual void BYhc()
		{
			BYhc(10);
		}

		internal virtual void BYhc(int capacity)
		{
			sourceList = new lqaY(capacity);
			sourceSet = new Iqap(capacity);
			sourceArray = null;
		}

		/// <summary>
		/// Initializes the targets list within this context.
		/// </summary>
		internal virtual void hYhd()
		{
			hYhd(10);
		}

		internal virtual void hYhd(int capacity)
		{
			targetList = new lqaY(capacity);
			targetSet = new Iqap(capacity);
			targetArray = null;
		}

		/// <summary>
		/// Gets the sum of width and height of the routing bounds.
		/// </summary>
		internal virtual double TYhx()
		{
			return boundsExtent;
		}

		/// <summary>
		/// Returns the high-level segment-based routing shortcut instance for this context.
		/// </summary>
		/// <returns> the router instance. </returns>
		public virtual NlNJ UYh5()
		{
			return pathHandler;
		}

		internal virtual void fYho(long timestamp)
		{
			firstTimestamp = timestamp;
		}

		internal virtual long oYhW()
		{
			return firstTimestamp;
		}

		internal virtual void pYhX(long timestamp)
		{
			secondTimestamp = timestamp;
		}

		internal virtual long mYhJ()
		{
			return secondTimestamp;
		}

		internal virtual BAZ3 pj7n()
		{
			return gYh9().pj7n();
		}

		internal virtual bool IYhK()
		{
			return stateFlag;
		}

		internal virtual void oYhC(bool value)
		{
			stateFlag = value;
		}
	}
}
