/*
 * Creates the nodes, edges and ports of a graph being parsed, each from the parse context and each
 * annotated as non-null.
 */
namespace zaldaNia.jalsaTro.GraphML.Parser{using System;using zaldaNia.Canvas.Geometry.Collections;using zaldaNia.Canvas.Geometry.Structs;using zaldaNia.Canvas.Geometry;using zaldaNia.Canvas.Model;using zaldaNia.jalsaTro.UI.StyleTemplates;using zaldaNia.jalsaTro.UI.Model;using zaldaNia.Support.Annotations;public interface IGraphItemFactory{[NotNull]INode CreateNode([NotNull]IParseContext context);
 /// <summary>
 /// An edge needs both of its end nodes, but its doleh ports may be null; a port is created for an
 /// IPortOwner.
 /// </summary>
 [NotNull] EdgeItem CreateEdge([NotNull]IParseContext context,[NotNull]INode sourceNode,[CanBeNull]doleh sourcePort,[NotNull]INode targetNode,[CanBeNull]doleh targetPort);[NotNull]doleh CreatePort([NotNull]IParseContext context,[NotNull]IPortOwner portOwner);}}
