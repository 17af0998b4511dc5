using System.Windows;
using System.Xml;
using System.Xml.Linq;
using zaldaNia.Support;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.GraphML.Parser.EventHandlers;
using zaldaNia.Support.Collections;
using zaldaNia.Utils;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
	/// Represents a strategy for deserializing <see cref="T:System.Xml.Linq.XObject">XObject</see>s.
	/// </summary>
	/// <remarks>
	/// <para>Implementations may offer very special strategies for deserializing certain objects of interest,
	/// e.g. zaldaNia.GraphML.Parser.Serializers.CanvasObjectDescriptorSerializer is spercialized to handle zaldaNia.Canvas.Model.ICanvasObjectDescriptor 
	///  instances, whereas zaldaNia.GraphML.Parser.Serializers.CyclicReferenceExtensionSerializer could handle any kind of object; both rely on 
	///  generic information to actually construct the deserialized instance.
	///  </para>
	///  <para>
	///  Please also note that the chain of deserializer instances registered with an <see cref="N:zaldaNia.GraphML">IParseContext</see> may also 
	///  be asked repeatedly to deserialize the very same <see cref="T:System.Xml.Linq.XObject">XObject</see>. Implementations hence need to
	///  provide Add-or-Ignore semantics in such cases.
	///  </para>
	/// </remarks>
	public interface IDeserializer
  {
    /// <summary>
		/// Deserializes a <see cref="T:System.Xml.Linq.XObject">XObject</see>.
		/// </summary>
		/// <param name="context">The current <see cref="T:zaldaNia.GraphML.TransactionalParseContext">context</see></param>
		/// <param name="node">The <see cref="T:System.Xml.Linq.XObject">node</see> to deserialize</param>
		/// <returns>The deserialized instance or <c>null</c>, if this strategy is not applicable in this context.</returns>
		/// <exception cref="T:zaldaNia.GraphML.Parser.XmlParserException">in case of problems during deserialization.</exception>
		object Deserialize(IParseContext context, XObject node);
  }
}
