using System.Windows.Markup;
using System.Xml.Linq;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
    /// <summary>
    /// Represents a strategy for serializing objects using <see cref="T:System.Xml.Linq.XObject">XObject</see>s.
    /// </summary>
    /// <remarks>
    /// <p>
    /// Implementations may offer very special strategies for serializing certain objects of interest, 
    /// e.g. <see cref="N:zaldaNia.GraphML.Writer.Serializers.CanvasObjectDescriptorSerializer">CanvasObjectDescriptorSerializer</see> is specialized to handle
    /// zaldaNia.Canvas.Model.ICanvasObjectDescriptor instances, whereas <see cref="N:zaldaNia.GraphML.Writer.Serializers.CyclicReferenceExtensionSerializer">CyclicReferenceExtensionSerializer</see>
    /// could handle any kind of object; both rely on generic information to actually construct the resulting XObject.
    /// </p>
    /// <p>
    /// Please also note that the chain of serializer instances registered with an <see cref="N:zaldaNia.GraphML.Writer.IGraphMLWriteContext">IGraphMLWriteContext</see> may also be asked repeatedly to serialize the very
    /// same item. Implementations hence need to provide Add-or-Ignore semantics in such cases.
    /// </p>
    /// </remarks>
    public interface IObjectSerializer
    {
        /// <summary>
		/// Serializes <paramref name="subject">subject</paramref> into an <see cref="T:zaldaNia.Support.Xml.IStreamableXObject">IStreamableXObject</see> instance.
		/// </summary>
		/// <param name="context">The current <see cref="T:zaldaNia.GraphML.TransactionalParseContext">context</see></param>
		/// <param name="subject">The object to serialize</param>
		void Serialize([NotNull] IWriteContext context, [CanBeNull] object subject);
    }
}
