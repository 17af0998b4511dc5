/*
 * Rotates, and optionally mirrors, a graph into a working orientation and maps it back afterwards;
 * a small per-edge data holder follows. ApplyLayout calls GjMS, which rewrites node centers, edge
 * points and label positions through VjNG. GjMS also replaces the providers for port constraints,
 * halos, insets and node sizes with wrappers that convert values on each Get. If fjMc is set, Yji9
 * runs on the transformed graph, and then jjM4 undoes everything with ajNP and puts the saved
 * providers back. The wrappers read the stage's orientation and mirror mask, and the edge-label
 * placement maps exist only between those two steps. TAMn keeps source and target flags, lists and
 * sections for one edge, chosen by a target flag.
 */
using System;
using System.Collections.Generic;
namespace qAP9 {
public class zAM9 : nAvr{
	/// <summary>
	/// Key under which ApplyLayout publishes a provider for this stage during the layout; any
	/// provider already registered under it is saved and put back afterwards.
	/// </summary>
	[NotNull] internal static readonly mhh5<zAM9> FAMd = new mhh5<zAM9>(typeof(zAM9), "OrientationLayout", "PartitionOrientationDpKey");
	/// <summary>
	/// Bit set read by MjNR: bit 1 mirrors orientation 0, 8 mirrors 1, 4 mirrors 2, 2 mirrors 3.
	/// The default 4 mirrors orientation 2 alone.
	/// </summary>
	private int mirrorMask = 4;
	/// <summary>
	/// When false, TransformLabels moves node labels but leaves edge labels untouched.
	/// </summary>
	private bool considerEdgeLabels = true;
	/// <summary>
	/// The JjMQ setter keeps this in 0..3; the final fall-through returns in VjNG and ajNP are
	/// reached only for other values.
	/// </summary>
	sbyte orientation;
	/// <summary>
	/// XAME and HAMe hold the original port-constraint providers saved by WrapPortConstraints, and
	/// UAM2 and PAMb hold the wrappers installed in their place; UnwrapPortConstraints clears them
	/// again.
	/// </summary>
	internal IDataProvider XAME;
	internal IDataProvider HAMe;
	internal IDataProvider UAM2;
	internal IDataProvider PAMb;
	/// <summary>
	/// Both maps are created at the start of ApplyLayout and nulled at its end; TransformEdgeLabel
	/// needs them whenever the current orientation is mirrored.
	/// </summary>
	private Vqa3 originalPlacements;
	private CAMh mirroredPlacements;
	/// <summary>
	/// Converts the inner value with gqw7.a and, if that gives an Insets, returns the permutation
	/// built by BjNj; a null result is passed on as null.
	/// </summary>
	internal class clqF : DataProviderBase{
		private readonly zAM9 owner;
		internal IDataProvider UlqT;
		internal clqF(zAM9 owner,IDataProvider inner):base(){
			this.owner=owner;
			UlqT=(IDataProvider)inner;
		}
		public override object Get (object key){
			Insets insets=gqw7.a(UlqT.Get(key));
			if ((Insets)insets!=null)
				return owner.BjNj(insets);
			else 
				return insets;
		}
	}
	/// <summary>
	/// A Wlql value is replaced by the reordered copy from rjNY; any other value, null included,
	/// comes back as null, unlike LlqE, which passes such values through.
	/// </summary>
	internal class flq6 : DataProviderBase{
		private readonly zAM9 owner;
		internal IDataProvider slqv;
		internal flq6(zAM9 owner,IDataProvider inner):base(){
			this.owner=owner;
			slqv=(IDataProvider)inner;
		}
		public override object Get (object key){
			if (slqv.Get(key) is Wlql){
				Wlql halo=((Wlql)slqv.Get(key));
				return owner.rjNY(halo);
			}
			return null;
		}
	}
	/// <summary>
	/// Bhm5 values go through YjNu; anything else, including null, is returned exactly as the inner
	/// provider gave it.
	/// </summary>
	internal class LlqE : DataProviderBase{
		private readonly zAM9 owner;
		internal IDataProvider Slqe;
		internal LlqE(zAM9 owner,IDataProvider inner):base(){
			this.owner=owner;
			Slqe=(IDataProvider)inner;
		}
		public override object Get (object key){
			object size=Slqe.Get(key);
			if (size is Bhm5)
				size=owner.YjNu((Bhm5)size);
			return size;
		}
	}
	/// <summary>
	/// Maps a constraint's side code to an Nqzi direction for the current orientation and mirror
	/// setting, keeping the strong flag. Orientation is read from the owner on every Get.
	/// </summary>
	private class PortConstraintWrapper : DataProviderBase{
		private readonly zAM9 owner;
		internal IDataProvider inner;
		internal PortConstraintWrapper(zAM9 owner,IDataProvider inner):base(){
			this.owner=owner;
			this.inner=(IDataProvider)inner;
		}
		public override object Get (object key){
			Jlly constraint=(Jlly)inner.Get(key);
			// Null constraints and those for which vjIS() holds are returned unchanged.
			if (constraint==null || constraint.vjIS())
				return constraint;
			bool strong=constraint.VjIt();
			sbyte layoutOrientation=(sbyte)owner.JjMQ;
			sbyte side=(sbyte)constraint.BjIn();
			// Side codes are 1, 2, 4 and 8. Combinations with no case, such as codes 1 and 2 under
			// mirrored orientation 0, fall through and return the original constraint. Example:
			// mirrored orientation 3 with side 4 gives North.
			if (owner.MjNR((YqQ4)layoutOrientation)){
				switch (layoutOrientation){
				case (sbyte)0:
					switch (side)
					{
					case 4:
						return Jlly.Create(Nqzi.West,strong);
					case 8:
						return Jlly.Create(Nqzi.East,strong);
					}
					break;
				case (sbyte)1:
					switch (side)
					{
					case 1:
						return Jlly.Create(Nqzi.West,strong);
					case 2:
						return Jlly.Create(Nqzi.East,strong);
					case 4:
						return Jlly.Create(Nqzi.South,strong);
					case 8:
						return Jlly.Create(Nqzi.North,strong);
					}
					break;
				case (sbyte)2:
					switch (side)
					{
					case 1:
						return Jlly.Create(Nqzi.South,strong);
					case 2:
						return Jlly.Create(Nqzi.North,strong);
					}
					break;
				case (sbyte)3:
					switch (side)
					{
					case 1:
						return Jlly.Create(Nqzi.East,strong);
					case 2:
						return Jlly.Create(Nqzi.West,strong);
					case 4:
						return Jlly.Create(Nqzi.North,strong);
					case 8:
						return Jlly.Create(Nqzi.South,strong);
					}
					break;
				}
			} else {
				// Unmirrored orientation 0 has no case here, so its constraints come back as they
				// were.
				switch (layoutOrientation){
				case (sbyte)1:
					switch (side)
					{
					case 1:
						return Jlly.Create(Nqzi.East,strong);
					case 2:
						return Jlly.Create(Nqzi.West,strong);
					case 4:
						return Jlly.Create(Nqzi.South,strong);
					case 8:
						return Jlly.Create(Nqzi.North,strong);
					}
					break;
				case (sbyte)2:
					switch (side)
					{
					case 1:
						return Jlly.Create(Nqzi.South,strong);
					case 2:
						return Jlly.Create(Nqzi.North,strong);
					case 4:
						return Jlly.Create(Nqzi.West,strong);
					case 8:
						return Jlly.Create(Nqzi.East,strong);
					}
					break;
				case (sbyte)3:
					switch (side)
					{
					case 1:
						return Jlly.Create(Nqzi.West,strong);
					case 2:
						return Jlly.Create(Nqzi.East,strong);
					case 4:
						return Jlly.Create(Nqzi.North,strong);
					case 8:
						return Jlly.Create(Nqzi.South,strong);
					}
					break;
				}
			}
			return constraint;
		}
	}
	/// <summary>
	/// fjMc is run by ApplyLayout between the prepare and restore steps when it is non-null.
	/// </summary>
	public zAM9([CanBeNull] jAYF coreLayouter):this(){
		fjMc=(jAYF)coreLayouter;
		JjMQ=(YqQ4)0;
	}
	/// <summary>
	/// orientation keeps its default 0, since the setter is not called.
	/// </summary>
	public zAM9():base(null){
		originalPlacements=null;
		mirroredPlacements=null;
	}
	/// <summary>
	/// Goes through the JjMQ setter, so an orientation outside 0..3 throws ArgumentException.
	/// </summary>
	public zAM9(YqQ4 orientation):base(null){
		originalPlacements=null;
		mirroredPlacements=null;
		JjMQ=orientation;
	}
	public virtual YqQ4 JjMQ{
	get {
		return (YqQ4)orientation;
	}
	set {
		sbyte newOrientation=(sbyte)value;
		switch (newOrientation){
		case 0:
		case 1:
		case 2:
		case 3:
			orientation=(sbyte)value;
			break;
		default:
			throw new System.ArgumentException("Unknown orientation: "+((sbyte)value).ToString());
		}
	}}
	public virtual Wqzp rjNV(){
		return (Wqzp)mirrorMask;
	}
	/// <summary>
	/// Zero, meaning no mirroring, is accepted. Any other mask needs at least one of the low four
	/// bits, so 16 throws while 17 is stored whole and mirrors orientation 0.
	/// </summary>
	public virtual void HjNq(Wqzp mask){
		if (mask!=(Wqzp)0 && (15&(int)mask)==0)
			throw new System.ArgumentException();
		mirrorMask=(int)mask;
	}
	/// <summary>
	/// True for orientations 1 and 3, the cases where YjNu swaps width and height and node layouts
	/// get the Mjem call.
	/// </summary>
	public virtual bool QjNh(){
		return orientation==(sbyte)1 || orientation==(sbyte)3;
	}
	public virtual bool njM3(){
		return considerEdgeLabels;
	}
	public virtual void sjMO(bool enabled){
		considerEdgeLabels=(bool)enabled;
	}
	/// <summary>
	/// Order matters: the maps must exist before GjMS, fjMc runs on the transformed graph, and jjM4
	/// must map everything back before the FAMd provider is restored or removed.
	/// </summary>
	public override void ApplyLayout([NotNull] LqyC graph){
		// Previous provider under FAMd; it is restored at the end, or the key is removed if there
		// was none.
		IDataProvider imap=(IDataProvider)((IDataProvider)graph.ijb7(FAMd));
		graph.ujeh(FAMd,Jh3E.oh3x(this));
		// When qlzC finds a tracker, it is notified before the work and again after it.
		TlzK tracker=(TlzK)TlzK.qlzC(graph);
		if (tracker!=null)
			tracker.GjMS(this);
		originalPlacements=new Vqa3();
		mirroredPlacements=uhOT.ehOg();
		GjMS((LqyC)graph);
		if (fjMc!=null)
			Yji9((LqyC)graph);
		jjM4((LqyC)graph);
		originalPlacements=null;
		mirroredPlacements=null;
		if (tracker!=null)
			tracker.EYFf(this);
		if (imap!=null){
			graph.ujeh(FAMd,(IDataProvider)imap);
			return;
		}
		graph.Ijbk(FAMd);
	}
	/// <summary>
	/// Example: mirrorMask 10 (8 plus 2) mirrors orientations 1 and 3 alone. Values outside 0..3
	/// are never mirrored.
	/// </summary>
	public virtual bool MjNR(YqQ4 orientation){
		bool mirrored=(bool)false;
		switch ((sbyte)orientation){
		case (sbyte)3:
			mirrored=(bool)((2&(int)mirrorMask)!=0);
			break;
		case (sbyte)1:
			mirrored=(bool)((8&(int)mirrorMask)!=0);
			break;
		case (sbyte)0:
			mirrored=(bool)((1&(int)mirrorMask)!=0);
			break;
		case (sbyte)2:
			mirrored=(bool)((4&(int)mirrorMask)!=0);
			break;
		default:
			mirrored=(bool)false;
			break;
		}
		return (bool)mirrored;
	}
	/// <summary>
	/// Geometry is rewritten first and providers are wrapped afterwards; jjM4 runs the inverse
	/// steps in the same order. Pair each call with one jjM4, since the wrap methods wrap whatever
	/// provider is currently present.
	/// </summary>
	protected internal virtual void GjMS([NotNull] LqyC graph){
		PrepareNodeLayouts((LqyC)graph);
		PrepareEdgeLayouts((LqyC)graph);
		WrapPortConstraints((LqyC)graph);
		PrepareLabels((LqyC)graph);
		WrapHalos((LqyC)graph);
		WrapInsets((LqyC)graph);
		WrapNodeSizes((LqyC)graph);
	}
	private void WrapNodeSizes(LqyC graph){
		IDataProvider provider=(IDataProvider)graph.ijb7(LlQv.YlQb);
		if ((IDataProvider)provider!=null){
			provider=(IDataProvider)new zAM9.LlqE(this,(IDataProvider)provider);
			graph.ujeh(LlQv.YlQb,(IDataProvider)provider);
		}
	}
	/// <summary>
	/// Casts directly to LlqE, so the provider under YlQb must still be the wrapper from
	/// WrapNodeSizes; any other provider there throws InvalidCastException.
	/// </summary>
	private void UnwrapNodeSizes(LqyC graph){
		IDataProvider provider=(IDataProvider)graph.ijb7(LlQv.YlQb);
		if ((IDataProvider)provider!=null){
			provider=(IDataProvider)((zAM9.LlqE)provider).Slqe;
			graph.Ijbk(LlQv.YlQb);
			graph.ujeh(LlQv.YlQb,(IDataProvider)provider);
		}
	}
	private void WrapHalos(LqyC graph){
		IDataProvider provider=(IDataProvider)graph.ijb7(Wlql.LlqP);
		if(provider!=null)
			graph.ujeh(Wlql.LlqP,(IDataProvider)new zAM9.flq6(this,(IDataProvider)provider));
	}
	/// <summary>
	/// Unwraps only while the halo provider is still an flq6 and leaves any other provider in
	/// place.
	/// </summary>
	private void UnwrapHalos(LqyC graph){
		IDataProvider provider=(IDataProvider)graph.ijb7(Wlql.LlqP);
		if (provider is zAM9.flq6){
			graph.Ijbk(Wlql.LlqP);
			graph.ujeh(Wlql.LlqP,(IDataProvider)((zAM9.flq6)provider).slqv);
		}
	}
	private void WrapInsets(LqyC graph){
		IDataProvider provider=(IDataProvider)graph.ijb7(LlQv.TlQ2);
		// Insets are wrapped only when klQi.LlQM(graph) holds. UnwrapInsets checks the same
		// condition, so it must give the same answer at both times.
		if (klQi.LlQM(graph) && provider!=null){
			provider=(IDataProvider)new zAM9.clqF(this,(IDataProvider)provider);
			graph.ujeh(LlQv.TlQ2,(IDataProvider)provider);
		}
	}
	private void UnwrapInsets(LqyC graph){
		IDataProvider provider=(IDataProvider)graph.ijb7(LlQv.TlQ2);
		if (klQi.LlQM(graph) && provider is zAM9.clqF){
			provider=(IDataProvider)((zAM9.clqF)provider).UlqT;
			graph.Ijbk(LlQv.TlQ2);
			graph.ujeh(LlQv.TlQ2,(IDataProvider)provider);
		}
	}
	/// <summary>
	/// Each node's center is read before Mjem runs and then written back through VjNG, so the node
	/// is placed by its center in the working frame.
	/// </summary>
	private void PrepareNodeLayouts(LqyC graph){
		for (gqJh nodes=graph.Vjbm(); nodes.vj5N(); nodes.fj57()){
			fhpl center=graph.JjK9(nodes.qjnJ);
			if (QjNh()){
				eAYX layout=graph.OjLx(nodes.qjnJ);
				// Mjem gets Vj2V first and Aj2A second. RestoreNodeLayouts repeats this exact
				// call, so it has to undo itself for layouts to come back unchanged.
				layout.Mjem(layout.Vj2V,layout.Aj2A);
			}
			graph.djKu(nodes.qjnJ,VjNG(center));
		}
	}
	protected internal virtual void jjM4([NotNull] LqyC graph){
		RestoreNodeLayouts((LqyC)graph);
		RestoreEdgeLayouts((LqyC)graph);
		UnwrapPortConstraints((LqyC)graph);
		RestoreLabels((LqyC)graph);
		UnwrapHalos((LqyC)graph);
		UnwrapInsets((LqyC)graph);
		UnwrapNodeSizes((LqyC)graph);
	}
	/// <summary>
	/// Same as PrepareNodeLayouts, with ajNP in place of VjNG.
	/// </summary>
	private void RestoreNodeLayouts(LqyC graph){
		for (gqJh nodes=graph.Vjbm(); nodes.vj5N(); nodes.fj57()){
			fhpl center=graph.JjK9(nodes.qjnJ);
			if (QjNh()){
				eAYX layout=graph.OjLx(nodes.qjnJ);
				layout.Mjem(layout.Vj2V,layout.Aj2A);
			}
			graph.djKu(nodes.qjnJ,ajNP(center));
		}
	}
	/// <summary>
	/// Maps the source, target and every bend point back with ajNP; bends are written in place by
	/// index through YjeU.
	/// </summary>
	private void RestoreEdgeLayouts(LqyC graph){
		for (fqJR edges=graph.Cjbp(); edges.vj5N(); edges.fj57()){
			RAY7 layout;
			layout=graph.Pj2h(edges.SjnK);
			fhpl point=layout.SourcePoint;
			layout.SourcePoint=ajNP(point);
			point=layout.TargetPoint;
			layout.TargetPoint=ajNP(point);
			for(int i=0;i<layout.Jjep();i++){
				point=ajNP(layout.kje9(i));
				layout.YjeU(i,point.X,point.Y);
			}
		}
	}
	/// <summary>
	/// Example, orientation 1 unmirrored: a source point (3,5) becomes (-5,3), and
	/// RestoreEdgeLayouts turns it back into (3,5).
	/// </summary>
	private void PrepareEdgeLayouts(LqyC graph){
		for (fqJR edges=graph.Cjbp(); edges.vj5N(); edges.fj57()){
			RAY7 layout = graph.Pj2h(edges.SjnK);
			fhpl point=layout.SourcePoint;
			layout.SourcePoint=VjNG(point);
			point=layout.TargetPoint;
			layout.TargetPoint=VjNG(point);
			for(int i=0;i<layout.Jjep();i++){
				point=VjNG(layout.kje9(i));
				layout.YjeU(i,point.X,point.Y);
			}
		}
	}
	[NotNull] protected virtual fhpl Transform([NotNull] fhpl point,bool prepare){
		if (prepare)
			return VjNG(point);
		else  
			return ajNP(point);
	}
	/// <summary>
	/// Unmirrored, orientation 1 maps (x,y) to (-y,x), 2 negates both, and 3 maps (x,y) to (y,-x).
	/// The mirrored formulas are identical in ajNP, so for orientations 1 to 3 each undoes itself;
	/// e.g. mirrored orientation 2 sends (4,7) to (4,-7) and back.
	/// </summary>
	[NotNull] protected internal virtual fhpl VjNG([NotNull] fhpl point){
		if (!MjNR((YqQ4)orientation))
			switch (orientation){
			case (sbyte)0:
				return point;
			case (sbyte)1:
				return new fhpl(-point.Y,point.X);
			case (sbyte)2:
				return new fhpl(-point.X,-point.Y);
			case (sbyte)3:
				return new fhpl(point.Y,-point.X);
			}
		else  
			switch (orientation){
			case (sbyte)0:
				return new fhpl(-point.rhp3,point.LhpO);
			case (sbyte)1:
				return new fhpl(point.Y,point.X);
			case (sbyte)2:
				return new fhpl(point.X,-point.Y);
			case (sbyte)3:
				return new fhpl(-point.Y,-point.X);
			}
		return point;
	}
	/// <summary>
	/// Inverse of VjNG for the same orientation and mask. Example, orientation 3 unmirrored: VjNG
	/// sends (2,6) to (6,-2), and this sends (6,-2) back to (2,6).
	/// </summary>
	[NotNull] protected internal virtual fhpl ajNP([NotNull] fhpl point){
		if (!MjNR((YqQ4)orientation))
			switch (orientation){
			case (sbyte)0:
				return point;
			case (sbyte)1:
				return new fhpl(point.Y,-point.X);
			case (sbyte)2:
				return new fhpl(-point.X,-point.Y);
			case (sbyte)3:
				return new fhpl(-point.Y,point.X);
			}
		else  
			switch (orientation){
			case (sbyte)0:
				return new fhpl(-point.rhp3,point.LhpO);
			case (sbyte)1:
				return new fhpl(point.Y,point.X);
			case (sbyte)2:
				return new fhpl(point.X,-point.Y);
			case (sbyte)3:
				return new fhpl(-point.Y,-point.X);
			}
		return point;
	}
	/// <summary>
	/// Writes the saved originals back over the wrappers; unlike the other unwrap steps, it does
	/// not call Ijbk first.
	/// </summary>
	private void UnwrapPortConstraints(LqyC graph){
		if (XAME!=null){
			graph.ujeh(Ulh1.Wlhm,(IDataProvider)XAME);
			XAME=null;
			UAM2=null;
		}
		if (HAMe!=null){
			graph.ujeh(Ulh1.Rlhp,(IDataProvider)HAMe);
			HAMe=null;
			PAMb=null;
		}
	}
	private void RestoreLabels(LqyC graph){
		TransformLabels((LqyC)graph,false);
	}
	/// <summary>
	/// Saves the current providers so UnwrapPortConstraints can restore them; when a provider is
	/// missing, no wrapper is installed for that key.
	/// </summary>
	private void WrapPortConstraints(LqyC graph){
		XAME=(IDataProvider)graph.ijb7(Ulh1.Wlhm);
		if ((IDataProvider)XAME!=null){
			UAM2=(IDataProvider)new zAM9.PortConstraintWrapper(this,(IDataProvider)XAME);
			graph.ujeh(Ulh1.Wlhm,(IDataProvider)UAM2);
		}
		if ((IDataProvider)(HAMe=(IDataProvider)graph.ijb7(Ulh1.Rlhp))!=null){
			PAMb=(IDataProvider)new zAM9.PortConstraintWrapper(this,(IDataProvider)HAMe);
			graph.ujeh(Ulh1.Rlhp,(IDataProvider)PAMb);
		}
	}
	private void PrepareLabels(LqyC graph){
		TransformLabels((LqyC)graph,true);
	}
	/// <summary>
	/// Node labels are always transformed; edge labels are transformed only when njM3() returns
	/// true.
	/// </summary>
	private void TransformLabels(LqyC graph,bool prepare){
		TransformNodeLabels((LqyC)graph,(bool)prepare);
		if (njM3())
			TransformEdgeLabels((LqyC)graph,(bool)prepare);
	}
	private void TransformEdgeLabels(LqyC graph,bool prepare){
		IDataProvider provider=(IDataProvider)graph.ijb7(DlAc.flAd);
		if ((IDataProvider)provider!=null)
			for (fqJR edges=graph.Cjbp(); edges.vj5N(); edges.fj57()){
				// Null or empty label arrays are skipped.
				YlAN[] labels=(YlAN[])((YlAN[])provider.Get(edges.SjnK));
				if (labels!=null && labels.Length!=0)
					for (int j=0; j<labels.Length; j++){
						YlAN label=(YlAN)labels[j];
						TransformEdgeLabel((YlAN)label,(bool)prepare);
					}
			}
	}
	private void TransformNodeLabels(LqyC graph,bool prepare){
		IDataProvider provider=(IDataProvider)graph.ijb7(DlAc.dlAx);
		if ((IDataProvider)provider!=null)
			for (gqJh nodes=graph.Vjbm(); nodes.vj5N(); nodes.fj57()){
				YlAN[] labels=(YlAN[])((YlAN[])provider.Get(nodes.qjnJ));
				if (labels!=null && labels.Length!=0)
					for (int j=0; j<labels.Length; j++){
						YlAN label=(YlAN)labels[j];
						TransformNodeLabel((YlAN)label,(bool)prepare);
					}
			}
	}
	/// <summary>
	/// Transforms the label box's center and its zj8T offset, then places the box so its unchanged
	/// extents sit around the new center. Example, orientation 2 unmirrored, X=10, Y=20, Aj2A=4,
	/// Vj2V=2: center (12,21) becomes (-12,-21), so the new position is (-14,-22).
	/// </summary>
	private void TransformNodeLabel(YlAN label,bool prepare){
		fhpl center=Transform(
			new fhpl(
				label.X+label.Aj2A/2d,
				label.Y+label.Vj2V/2d
			),
			prepare
		);
		fhpl movedOffset=Transform(
			new fhpl(
				label.zj8T.BYvb(),
				label.zj8T.lYvM()
			),
			prepare
		);
		label.zj8T.UYve(movedOffset.rhp3,movedOffset.LhpO);
		double newX=center.X-label.Aj2A/2d;
		double newY=center.Y-label.Vj2V/2d;
		label.Hje1(newX,newY);
	}
	/// <summary>
	/// Same geometry as TransformNodeLabel; for mirrored orientations it also replaces the label's
	/// placement scope during prepare and puts it back during restore.
	/// </summary>
	private void TransformEdgeLabel(YlAN label,bool prepare){
		fhpl center=Transform(
			new fhpl(
				label.X+label.Aj2A/2d,
				label.Y+label.Vj2V/2d
			),
			prepare
		);
		fhpl movedOffset=Transform(
			new fhpl(
				label.zj8T.BYvb(),
				label.zj8T.lYvM()
			),
			prepare
		);
		label.zj8T.UYve(movedOffset.rhp3,movedOffset.LhpO);
		double newX=center.X-label.Aj2A/2d;
		double newY=center.Y-label.Vj2V/2d;
		label.Hje1(newX,newY);
		if (MjNR((YqQ4)orientation)){
			if (prepare){
				YlRY scope=label.mj2H;
				// Builds a bit set from the scope's three flags: Ljfx gives 32, Ujfc gives 128
				// (stored as -128 in the sbyte) and Gjf5 gives 64.
				sbyte swapped=(sbyte)0;
				if (scope.Ljfx())
					swapped|=(sbyte)32;
				if (scope.Ujfc())
					swapped|=unchecked((sbyte)128);
				if (scope.Gjf5())
					swapped|=(sbyte)64;
				// Only scopes whose LjfR() differs from that set are replaced. The original is
				// recorded per label, and the copy built with qjfG(swapped) is cached per original
				// scope, so labels sharing one scope share one copy.
				if ((sbyte)scope.LjfR()!=swapped){
					originalPlacements.a(label,scope);
					YlRY swappedScope=(YlRY)mirroredPlacements.Get(scope);
					if (swappedScope==null){
						swappedScope=new YlRY(scope);
						swappedScope.qjfG((DqQL)swapped);
						mirroredPlacements.Set(scope,swappedScope);
					}
					label.mj2H=swappedScope;
				}
			} else {
				// Labels not recorded during prepare keep their current scope.
				YlRY original=(YlRY)originalPlacements.b(label);
				if (original!=null)
					label.mj2H=original;
			}
		}
	}
	/// <summary>
	/// Builds a new Insets with the four sides passed to the constructor in an order chosen by
	/// orientation and mirroring; unmirrored orientation 0 returns the same instance. Example:
	/// unmirrored orientation 2 passes Bottom, Right, Top, Left.
	/// </summary>
	[NotNull] public virtual Insets BjNj([NotNull] Insets insets){
		if(MjNR((YqQ4)orientation))
			switch (orientation){
			case (sbyte)1:
				return new Insets(insets.Left,insets.Top,insets.Right,insets.Bottom);
			case (sbyte)2:
				return new Insets(insets.Bottom,insets.Left,insets.Top,insets.Right);
			case (sbyte)3:
				return new Insets(insets.Right,insets.Bottom,insets.Left,insets.Top);
			default:
				return new Insets(insets.Top,insets.Right,insets.Bottom,insets.Left);
			}
		else  
			switch (orientation){
			case (sbyte)1:
				return new Insets(insets.Left,insets.Bottom,insets.Right,insets.Top);
			case (sbyte)2:
				return new Insets(insets.Bottom,insets.Right,insets.Top,insets.Left);
			case (sbyte)3:
				return new Insets(insets.Right,insets.Top,insets.Left,insets.Bottom);
			}
		return (Insets)insets;
	}
	/// <summary>
	/// Reorders the halo's four values for Wlql.Create, using the same case split as BjNj;
	/// unmirrored orientation 0 returns the given halo itself.
	/// </summary>
	[NotNull] public virtual Wlql rjNY([NotNull] Wlql halo){
		if (MjNR((YqQ4)orientation))
			switch (orientation){
			case (sbyte)1:
				return Wlql.Create(halo.plqu,halo.ilqY,halo.ilqO,halo.Mlq3);
			case (sbyte)2:
				return Wlql.Create(halo.Mlq3,halo.plqu,halo.ilqY,halo.ilqO);
			case (sbyte)3:
				return Wlql.Create(halo.ilqO,halo.Mlq3,halo.plqu,halo.ilqY);
			default:
				return Wlql.Create(halo.ilqY,halo.ilqO,halo.Mlq3,halo.plqu);
			}
		else  
			switch (orientation){
			case (sbyte)1:
				return Wlql.Create(halo.plqu,halo.Mlq3,halo.ilqO,halo.ilqY);
			case (sbyte)2:
				return Wlql.Create(halo.Mlq3,halo.ilqO,halo.ilqY,halo.plqu);
			case (sbyte)3:
				return Wlql.Create(halo.ilqO,halo.ilqY,halo.plqu,halo.Mlq3);
			}
		return (Wlql)halo;
	}
	/// <summary>
	/// Swaps the values for orientations 1 and 3, so a width of 30 and a height of 10 become 10 and
	/// 30. The other orientations still get a new Bhm5 with the same values.
	/// </summary>
	[NotNull] public virtual Bhm5 YjNu([NotNull] Bhm5 nodeSize){
		switch (orientation){
		case (sbyte)1:
		case (sbyte)3:
			return new Bhm5(
				
				nodeSize.Height,
				nodeSize.Width);
		}
		return new Bhm5(
			
			nodeSize.Width,
			nodeSize.Height);
	}
}
}
namespace qAP9 {
/// <summary>
/// Class holding all helper data for edge calculations.
/// </summary>
internal class TAMn{
	/// <summary>
	/// Pair of an aAgi and an LllN held in public fields.
	/// </summary>
	internal class lANV{
		public lANV(aAgi first,LllN second):base(){
			kANq=(aAgi)first;
			kANl=(LllN)second;
		}
		public aAgi kANq;
		public LllN kANl;
	}
	/// <summary>
	/// This edge data object is owned by the given edge. </summary>
	private zaldaNia.Algorithms.Edge edge;
	
	internal int HANA;
	private bool targetMarked;
	private bool sourceFixed;
	private bool targetFixed;
	/// <summary>
	/// Each source and target pair of fields is chosen by the target flag in the accessors below:
	/// false selects the source field, true the target field.
	/// </summary>
	private System.Collections.Generic.ICollection<object> sourceEdges;
	private System.Collections.Generic.ICollection<object> targetEdges;
	private bool sourceMarked;
	private bool sourceConfirmed;
	private bool targetConfirmed;
	private qqOh sourceList;
	private qqOh targetList;
	private rAp6 path;
	private qqOh sections;
	private bool routed;
	public TAMn(zaldaNia.Algorithms.Edge edge):base(){
		this.edge=(zaldaNia.Algorithms.Edge)edge;
	}
	public virtual zaldaNia.Algorithms.Edge a(){
		return (zaldaNia.Algorithms.Edge)edge;
	}
	public virtual bool a(bool target){
		if (!target)
			return (bool)sourceMarked;
		return (bool)targetMarked;
	}
	/// <summary>
	/// Argument order differs here: value comes first, while the b and c setters take target first.
	/// </summary>
	public virtual void a(bool value,bool target){
		if (target==false)
			sourceMarked=(bool)value;
		else 
			targetMarked=(bool)value;
	}
	public virtual bool b(bool target){
		if (target)
			return (bool)targetFixed;
		return (bool)sourceFixed;
	}
	public virtual System.Collections.Generic.ICollection<object> c(bool target){
		if (!target)
			return (System.Collections.Generic.ICollection<object>)sourceEdges;
		return (System.Collections.Generic.ICollection<object>)targetEdges;
	}
	public virtual bool d(bool target){
		if (!target)
			return (bool)sourceConfirmed;
		return (bool)targetConfirmed;
	}
	public virtual qqOh e(bool target){
		if (target)
			return (qqOh)targetList;
		return (qqOh)sourceList;
	}
	public virtual rAp6 b(){
		return (rAp6)path;
	}
	public virtual void a(rAp6 path){
		this.path=(rAp6)path;
	}
	/// <summary>
	/// Returns null until sections are added or set; otherwise it returns a cursor from the list.
	/// </summary>
	public virtual WVYw c(){
		if (sections!=null)
			return sections.Cursor();
		return null;
	}
	public virtual bool d(){
		return (bool)routed;
	}
	public virtual void f(bool routed){
		this.routed=(bool)routed;
	}
	public virtual void a(bool target,System.Collections.Generic.ICollection<object> edges){
		if (!target)
			sourceEdges=(System.Collections.Generic.ICollection<object>)edges;
		else 
			targetEdges=(System.Collections.Generic.ICollection<object>)edges;
	}
	public virtual void b(bool target,bool value){
		if (!target)
			sourceFixed=(bool)value;
		else 
			targetFixed=(bool)value;
	}
	public virtual void c(bool target,bool value){
		if (!target)
			sourceConfirmed=(bool)value;
		else 
			targetConfirmed=(bool)value;
	}
	public virtual void a(bool target,qqOh list){
		if (!target)
			sourceList=(qqOh)list;
		else 
			targetList=(qqOh)list;
	}
	/// <summary>
	/// The list is created on the first add.
	/// </summary>
	public virtual void a(AA4F section){
		if (sections==null)
			sections=new qqOh();
		sections.Add(section);
	}
	/// <summary>
	/// Does nothing while there is no list; otherwise it replaces AhGX in the TqOI cell when last
	/// is false and in the kqOD cell when it is true.
	/// </summary>
	public virtual void a(bool last,AA4F section){
		if (sections!=null)
			if (!last)
				sections.TqOI.AhGX=section;
			else 
				sections.kqOD.AhGX=section;
	}
	/// <summary>
	/// Keeps the given list itself, so later adds and the clear in a(ohmq) also act on the caller's
	/// list.
	/// </summary>
	public virtual void a(qqOh sections){
		this.sections=(qqOh)sections;
	}
	/// <summary>
	/// Reuses an existing list by clearing it, or creates one. The cursor is reset with nj5c before
	/// copying, and each sj55 is cast to AA4F, so an element of another type throws
	/// InvalidCastException.
	/// </summary>
	public virtual void a(ohmq cursor){
		if (sections!=null){
			sections.Clear();
		} else  {
			sections=new qqOh();
		}
		for (cursor.nj5c(); cursor.vj5N(); cursor.fj57()){
			sections.Add((AA4F)cursor.sj55);
		}
	}
}
}
