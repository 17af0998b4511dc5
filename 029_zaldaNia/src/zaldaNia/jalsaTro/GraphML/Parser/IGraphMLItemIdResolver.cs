/*
 * Records the id that was read for a graph, node, edge or doleh, with one overload per item kind,
 * each taking the parse context.
 */
namespace zaldaNia.jalsaTro.GraphML.Parser{using System;using zaldaNia.jalsaTro.UI.Model;using zaldaNia.Support.Annotations;public interface IIdRegistrar{
 void RegisterId([NotNull]GraphModel graph,[NotNull]string id,[NotNull]IParseContext context);
 void RegisterId([NotNull]INode node,[NotNull]string id,[NotNull]IParseContext context);
 void RegisterId([NotNull]EdgeItem edge,[NotNull]string id,[NotNull]IParseContext context); void RegisterId([NotNull]doleh port,[NotNull]string id,[NotNull]IParseContext context);}}
