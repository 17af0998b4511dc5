/*
 * Declares an edge label box that also exposes its label model and model parameter.
 */
namespace zaldaNia.jalsaTro.Layout{
	public interface IEdgeLabelLayout:ILayoutBox{
		IEdgeLabelModel LabelModel{get;}
		ogrnfpkmchpsfimslcotrmaogsnc ModelParameter{get;}

	}

}
