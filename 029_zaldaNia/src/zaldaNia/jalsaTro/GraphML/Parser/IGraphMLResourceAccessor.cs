namespace zaldaNia.jalsaTro.GraphML.Parser{using zaldaNia.Canvas.Model;using zaldaNia.jalsaTro.UI.Model;using System.Xml.Linq;using zaldaNia.Support.Annotations;public interface IGraphItemResolver{[CanBeNull]
INode FindNode([NotNull]IParseContext context,[NotNull]string id);[CanBeNull]
GraphModel FindGraph([NotNull]IParseContext context,[NotNull]string id);[CanBeNull]
doleh FindPort([NotNull]IParseContext context,[NotNull]string ownerId,[NotNull]string id);[CanBeNull]
EdgeItem FindEdge([NotNull]IParseContext context,[NotNull]string id);}}
