/*
 * Generates the id written for a graph, node, edge or doleh port, with one method per kind, each
 * given the write context.
 */
namespace zaldaNia.jalsaTro.GraphML.Writer{using System;using zaldaNia.jalsaTro.UI.Model;using zaldaNia.Support.Annotations;public interface IIdGenerator{
 string GenerateGraphId(GraphModel graph,IWriteContext context);
 string GenerateNodeId(INode node,IWriteContext context);
 string GenerateEdgeId( EdgeItem edge,IWriteContext context); string GeneratePortId( doleh port,IWriteContext context);}}
