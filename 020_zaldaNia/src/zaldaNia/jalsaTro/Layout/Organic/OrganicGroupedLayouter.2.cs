namespace zaldaNia.jalsaTro.Layout.Organic {
	public class OrganicGroupedLayouter:GroupedLayouterBase { 
		
		private ICoreLayouter layouter;
		private zaldaNia.jalsaTro.Layout.Grouping.fcqsentjhisjgferemdglg groupLayouter;
		
		
		public OrganicGroupedLayouter():this( new esjiansfngheomi() ){
		}
		
		
		public OrganicGroupedLayouter(ICoreLayouter core):base(){
			this.groupLayouter=new zaldaNia.jalsaTro.Layout.Grouping.fcqsentjhisjgferemdglg();
			// The InnerLayouter setter writes into groupLayouter, so groupLayouter must be created
			// first or this line would hit a null reference.
			this.InnerLayouter=core;
		}
		
		public override bool CanLayout(LayoutGraph graph){
			if( graph!=null &&(CoreLayouter==null||CoreLayouter.CanLayout(graph))){
				// A null graph, or a CoreLayouter that rejects it, gives false; otherwise the
				// result is true only when an inner layouter is set.
				return !(this.InnerLayouter==null);
			}
			return false;
		}
		
		public override void DoLayout(LayoutGraph graph){
			ICoreLayouter temp=CoreLayouter;
			if( temp!=null)
				temp.DoLayout(graph);
			// Runs after CoreLayouter on the same graph, with InnerLayouter as its core.
			this.groupLayouter.DoLayout(graph);
		}
		
		
		public virtual zaldaNia.jalsaTro.Layout.Grouping.nsdiagcjhonfhpimalrkfl GroupBoundsCalculator{
			get{
				return this.groupLayouter.GroupBoundsCalculator;
			}
			set{
				this.groupLayouter.GroupBoundsCalculator = value;
			}
		}
		
		/// <summary>
		/// Has no field of its own; the value lives in groupLayouter.CoreLayouter.
		/// </summary>
		public virtual ICoreLayouter InnerLayouter{
			get{
				return this.groupLayouter.CoreLayouter;
			}
			set{
				this.groupLayouter.CoreLayouter = value;
			}
		}
	}
}
