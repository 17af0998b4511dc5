/*
 * Declares delegate types for change notifications that carry the old value: node layout, label
 * text, port parameter and tag.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
    // nodes
    public delegate void NodeLayoutChangedHandler(INode node, RectD oldLayout);

    // labels    
    public delegate void LabelTextChangedHandler(ILabel label, string oldText);

    // ports
    public delegate void PortParameterChangedHandler(IPort port, IPortLocationModelParameter oldParameter);


    // others

    public delegate void TagChangedHandler(ITaggable owner, object oldTag, object newTag);

    /// <summary>
    /// The class constraint restricts T to reference types.
    /// </summary>
    public delegate void TypedEventHandler<T>(object source, TypedEventArgs<T> eventArgs) where T : class;

    /// <summary>
    /// Both arguments must be non-null; the first is the source item and the second its copy.
    /// </summary>
    public delegate void ModelItemCopiedHandler([NotNull] IModelItem original, [NotNull] IModelItem copy);
}
