/*
 * Declares a node's geometry: read-only position and size, changed only through SetLocation and
 * SetSize.
 */
namespace zaldaNia.jalsaTro.Layout{
	public interface INodeLayout{
		double X{get;}
		double Y{get;}
		double Width{get;}
		double Height{get;}
		void SetLocation(double x,double y);
		void SetSize(double width,double height);
	}

}
