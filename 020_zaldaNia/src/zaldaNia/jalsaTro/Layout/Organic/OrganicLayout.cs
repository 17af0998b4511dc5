using System;
using System.Threading;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout.Organic{

	/**
	* Organic layout algorithm that can run synchronously, in a background thread
	* or step by step, and that accepts queued changes to nodes and edges while it is running.
	*/ 
	public class OrganicLayout : Layouter {
		private readonly LayoutEngine worker;
		private LayoutTimer timer;
		private bool useAutomaticStructureUpdate;
		private OutputRestriction outputRestriction;

		private LayoutGraph currentGraph;
		private GraphCopyListener copyListener;
		private LayoutSteps.NodeStepper stepper;
		private LayoutSteps.NodeRelaxer relaxer;
	  
		/**
		    * Constructor.
		    */
		public OrganicLayout() 
		{
			outputRestriction = OutputRestriction.None;
			worker = new LayoutEngine(false);
			timer = new LayoutTimer();
			((ILayoutSettings)worker).AddConstraint(timer);
			((ILayoutSettings)worker).AddListener(new DefaultLayoutListener());
			Reset();
		}

		/**
		    * Clears the data structures held by the layout engine.
		    */
		public virtual void Reset() {
			worker.Reset();
		}
    
		/**
		 * Specifies whether structural changes of the original graph are
		 * detected automatically when running on a copied graph.
		 * If this is true, a listener is registered with the original graph
		 * during the layout.
		 */
		public virtual bool AutomaticStructureUpdateEnabled 
		{
			get 
			{
				return useAutomaticStructureUpdate;
			}
			set 
			{
				useAutomaticStructureUpdate = value;
			}
		}

		/**
		    * Determines whether this layouter is capable of handling a given graph.
		    * 
		    * @param graph the graph to check
		    * @return <code>true</code> if (and only if) the layout engine is able to handle the given graph
		    */
		public virtual bool CanHandle(LayoutGraph graph) 
		{
			return worker.CanHandle(graph);
		}

		/**
		    * Performs the layout calculation.
		    * 
		    * @param graph The graph on that the layout shall be done.
		    */
		public virtual void ApplyLayout(LayoutGraph graph) 
		{
			// Per-run state is set up before the layout and torn down in the finally block, so a
			// listener added to the original graph is always removed, even when the engine throws.
			InitGraph(graph);
			try 
			{
				worker.ApplyLayout(graph);
			} 
			finally 
			{
				CleanGraph(graph);
			}
		}

		/**
		    * Prepares the layout engine for the given graph.
		    * 
		    * @param graph The graph on that the layout shall be done.
		    */
		private void InitGraph(LayoutGraph graph) 
		{
			currentGraph = graph;
			copyListener = null;
			stepper = null;
			relaxer = null;

			// Only an adapter over an original graph can receive structure updates; any other
			// graph gets a task that does no structure work.
			if (!(graph is LayoutGraphAdapter)) 
			{
				worker.SetGraphTask(new NullGraphTask());
			}
			else 
			{
				LayoutGraphAdapter adapter = (LayoutGraphAdapter)graph;
				IDataProviderHost originalGraph = adapter.OriginalGraph;
				// The copy listener is registered only when automatic updates are on and the
				// original graph is a Graph, so CleanGraph must remove it only when copyListener
				// is non-null.
				if (useAutomaticStructureUpdate && (originalGraph is Graph)) 
				{
					copyListener = new GraphCopyListener(worker, adapter);
					((Graph)originalGraph).AddGraphListener(copyListener);
				} 
				worker.SetGraphTask(new StructureTask(worker));
			}

			// The restriction is configured before preprocessing, and its postprocessing in
			// CleanGraph runs before the listener is removed.
			outputRestriction.Configure(worker);
			outputRestriction.ApplyPreprocessing(worker, graph);
		}

		/**
		    * Removes the per-run state of this layouter.
		    * 
		    * @param graph The graph on that the layout was done.
		    */
		private void CleanGraph(LayoutGraph graph) 
		{
			outputRestriction.ApplyPostprocessing(worker, graph);

			if (copyListener != null) 
			{
				// remove the listener registered with the original graph
				Graph originalGraph = (Graph) ((LayoutGraphAdapter)graph).OriginalGraph;
				originalGraph.RemoveGraphListener(copyListener);
				copyListener = null;
			}
			// Clearing the graph makes StepLayout, RelaxNodes and Perform return early until the
			// next run starts.
			currentGraph = null;
		}
	  
		/**
		    * Runs the layout algorithm in a separate background thread.
		    * 
		    * @param graph the graph to layout
		    * @return the started thread
		    */
		public virtual Thread LayoutInBackground(LayoutGraph graph) 
		{
			// The graph is captured by the delegate, so the background run lays out exactly the
			// graph passed here.
			ThreadStart runner = delegate { ApplyLayout(graph); };
			// The engine is marked active before the thread starts.
			worker.SetActive(true);

			Thread thread = new Thread(runner);
			// A background thread does not keep the process alive after the foreground threads
			// end.
			thread.IsBackground = true;
			thread.Start();
			return thread;
		}

		/**
		    * Prepares the given graph for a layout that is run in timed portions.
		    * 
		    * @param graph the graph to layout
		    * @return the timed layout
		    */
		public virtual ITimedLayout BeginIncrementalLayout(LayoutGraph graph) 
		{
			// Any earlier run's state is cleaned first, so a listener from a previous incremental
			// layout is not left registered.
			CleanGraph(currentGraph);
			InitGraph(graph);

			return worker.Prepare(graph);
		}

		/**
		    * Executes a single layout step while the layout is running.
		    */
		public virtual void StepLayout() 
		{
			if (!worker.IsRunning()) 
			{
				return;
			}
			if (currentGraph == null) 
			{
				return;
			}
			// The stepper is created lazily on first use in a run and then reused.
			if (stepper == null) 
			{
				stepper = new LayoutSteps.NodeStepper(worker, currentGraph);
			}
			stepper.Step();
		}

		/**
		    * Relaxes the node positions while the layout is running.
		    * @param maxMovement the maximum movement of a node
		    * @param factor the relaxation factor
		    * @return the result of the relaxation, or 0 if the layout is not running
		    */
		public virtual double RelaxNodes(double maxMovement, double factor) 
		{
			if (!worker.IsRunning()) 
			{
				return 0.0;
			}
			if (currentGraph == null) 
			{
				return 0.0;
			}
			// The relaxer is created once per run and reused on later calls.
			if (relaxer == null) 
			{
				relaxer = new LayoutSteps.NodeRelaxer(worker, currentGraph);
			}
			return relaxer.Relax(maxMovement, factor);
		}

		/**
		    * Wakes up the layout engine.
		    */
		public virtual void WakeUp() 
		{
			worker.WakeUp();
		}

		/**
		    * Gets the time of the last wakeup.
		    * 
		    * @return the time of the last wakeup
		    */
		public virtual long LastWakeupTime 
		{
			get 
			{
				return worker.GetLastWakeupTime();
			}
		}

		/**
		    * Queues a handler that will be invoked by the layout engine.
		    * 
		    * @param handler the handler to invoke
		    * @param args the arguments passed to the handler
		    */
		public virtual void QueueEvent(EventHandler handler, EventArgs args) 
		{
			worker.GetTaskQueue().Enqueue(new EventNotifier(handler, args));
		}

		/**
		    * Stops the layout engine.
		    */
		public virtual void Stop() 
		{
			worker.Stop();
		}
	  
		/**
		    * @return <code>true</code> if (and only if) the layout is stopped
		    */
		public virtual bool Stopped 
		{
			get 
			{
				return worker.IsStopped();
			}
		}

		/**
		    * @return <code>true</code> if (and only if) the layout is sleeping
		    */
		public virtual bool Sleeping 
		{
			get 
			{
				return worker.IsSleeping();
			}
		}

		/**
		    * @return <code>true</code> if (and only if) the layout is running
		    */
		public virtual bool Running 
		{
			get 
			{
				return worker.IsRunning();
			}
		}

		/**
		    * The working ratio of the layout engine.
		    */
		public virtual double WorkingRatio 
		{
			get 
			{
				return worker.GetWorkingRatio();
			}
			set 
			{
				worker.SetWorkingRatio(value);
			}
		}

		/**
		    * Sets the preferred edge length.
		    */
		public virtual double PreferredEdgeLength 
		{
			set 
			{
				worker.SetPreferredEdgeLength(value);
			}
		}

		/**
		    * Sets the preferred node distance.
		    */
		public virtual double PreferredNodeDistance 
		{
			set 
			{
				((ILayoutSettings)worker).SetPreferredNodeDistance(value);
			}
		}

		/**
		    * Queues a new preferred length for an edge.
		    *
		    * @param edge The edge
		    * @param newEdgeLength The new edge length
		    */
		public virtual void SetEdgeLength(Edge edge, double newEdgeLength) 
		{
			worker.GetTaskQueue().SetEdgeLength(edge, newEdgeLength);
		}

		/**
		    * Queues a new inertia for a node.
		    *
		    * @param node the specified node
		    * @param inertia the new inertia
		    */
		public virtual void SetNodeInertia(Node node, double inertia) 
		{
			worker.GetTaskQueue().SetInertia(node, inertia);
		}

		/**
		    * Queues a new location for the specified node.
		    * @param node the specified node
		    * @param x the x coordinate for the specified node
		    * @param y the y coordinate for the specified node
		    */
		public virtual void SetNodeLocation(Node node, double x, double y) 
		{
			worker.GetTaskQueue().SetLocation(node, x, y);
		}

		/**
		    * Queues a new radius for a specified node.
		    * @param node the specified node
		    * @param radius the new radius for the specified node
		    */
		public virtual void SetNodeRadius(Node node, double radius) 
		{
			worker.GetTaskQueue().SetRadius(node, radius);
		}

		/**
		    * Queues a new stress for a specified node.
		    * @param node the specified node
		    * @param stress the new stress for the specified node
		    */
		public virtual void SetNodeStress(Node node, double stress) 
		{
			worker.GetTaskQueue().SetStress(node, stress);
		}

		/**
		    * @param node the specified node
		    * @return the current mass of the specified node, or 0 if it is unknown
		    */
		public virtual double GetNodeMass(Node node) 
		{
			NodeState d = worker.GetNodeState(node);
			return d == null ? 0d : d.GetMass();
		}

		/**
		    * Queues a new x coordinate for the given node.
		    * @param node the node
		    * @param x the new x coordinate
		    */
		public virtual void SetNodeX(Node node, double x) 
		{
			worker.GetTaskQueue().SetX(node, x);
		}

		/**
		    * Queues a new y coordinate for the given node.
		    * @param node the node
		    * @param y the new y coordinate
		    */
		public virtual void SetNodeY(Node node, double y) 
		{
			worker.GetTaskQueue().SetY(node, y);
		}

		/**
		    * Returns the current position of the node.
		    *
		    * @param node the node
		    * @return the position
		    */
		public virtual Point2D GetNodeLocation(Node node) 
		{
			return worker.GetLocation(node);
		}

		/**
		    * Returns the current x-coordinate of the node.
		    *
		    * @param node the node
		    * @return the x-coordinate
		    */
		public virtual double GetNodeX(Node node) 
		{
			return worker.GetLocation(node).X;
		}

		/**
		    * Returns the current y-coordinate of the node.
		    *
		    * @param node the node
		    * @return the y-coordinate
		    */
		public virtual double GetNodeY(Node node) 
		{
			return worker.GetLocation(node).Y;
		}

		/**
		    * @return maximum time for one run
		    */
		public virtual long MaxTime 
		{
			get 
			{
				return timer.GetMaxTime();
			}
			set 
			{
				((ITimeLimited)timer).SetMaxTime(value);
			}
		}

		/**
		    * @return target quality for one run
		    */
		public virtual double Quality 
		{
			get 
			{
				return timer.GetQuality();
			}
			set 
			{
				timer.SetQuality(value);
			}
		}

		/**
		    * Transfers the current layout without waiting for it.
		    */
		public virtual void Perform()
		{
			Perform(false);
		}

		/**
		    * Transfers the current layout to the graph that is being laid out.
		    * @param block <code>true</code> if the call should wait until the transfer is done;
		    * <code>false</code> if it should return at once
		    */
		public virtual void Perform(bool block) 
		{
			if (!Running) 
			{
				return;
			}
			if (currentGraph == null) 
			{
				return;
			}
			// Syncing back needs an adapter; for any other graph this call throws instead of
			// queuing the signal.
			if (currentGraph is LayoutGraphAdapter) 
			{
				CompletionSignal latch = new CompletionSignal(this);
				if (block) 
				{
					// The lock is taken before enqueuing, so the engine's PulseAll in
					// CompletionSignal cannot happen before this thread begins waiting.
					lock(latch) 
					{
						worker.GetTaskQueue().Enqueue(latch);
						// Each pass wakes the engine and waits at most 100 ms, so the loop also
						// ends once the layout stops running without having processed the signal.
						do 
						{
							worker.WakeUp();
							System.Threading.Monitor.Wait(latch, 100);
							if (latch.finished) 
							{
								break;
							}
						} while (Running);
					}
				} 
				else 
				{
					worker.GetTaskQueue().Enqueue(latch);
				}
			} 
			else 
			{
				throw new System.InvalidOperationException("The given graph is not an instance of CopiedGraphLayout");
			}
		}

		/**
		    * The output restriction applied around each layout run.
		    */
		public virtual OutputRestriction LayoutStyle 
		{
			get 
			{
				return outputRestriction;
			}
			set 
			{
				outputRestriction = value;
			}
		}

		/**
		    * Finishes the layout engine.
		    */
		public virtual void Finish() 
		{
			worker.Finish();
		}

		/// <summary>
		/// A queued task that calls the handler with a null sender when the engine runs it.
		/// </summary>
		private sealed class EventNotifier : TaskBase 
		{
			private readonly EventHandler handler;
			private readonly EventArgs args;
			public EventNotifier(EventHandler handler, EventArgs args) 
			{
				this.handler = handler;
				this.args = args;
			}

			public void Run() 
			{
				handler(null, args);
			}
		}

		/// <summary>
		/// A queued task that copies the layout back through the adapter and then signals any
		/// thread blocked in Perform(true).
		/// </summary>
		private sealed class CompletionSignal : TaskBase 
		{
			internal volatile bool finished;
			private readonly OrganicLayout owner;
			public CompletionSignal(OrganicLayout owner) 
			{
				this.owner = owner;
			}

			public void Run() 
			{
				try 
				{
					((LayoutGraphAdapter) owner.currentGraph).Sync();
				} 
				finally 
				{
					// The flag is set in finally, so a failing Sync still releases a waiting
					// caller.
					lock (this) 
					{
						finished = true;
						System.Threading.Monitor.PulseAll(this);
					}
				}
			}
		}

		/// <summary>
		/// A layout that is run in timed portions and then finished.
		/// </summary>
		public interface ITimedLayout 
		{
			void RunFor(long duration);

			void Finish();
		}
	}
}
