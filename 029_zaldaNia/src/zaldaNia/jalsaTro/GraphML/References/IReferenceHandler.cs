namespace zaldaNia.jalsaTro.GraphML.References{using zaldaNia.jalsaTro.GraphML.Writer;using zaldaNia.Support.Annotations;public interface IReferenceHandler{bool IsReferenceable([NotNull]IWriteContext context,[NotNull]object subject);void WriteReference([NotNull]IWriteContext context,[NotNull]object subject);
 bool IsSharedData([NotNull]IWriteContext context,[NotNull]object subject);
 [NotNull]
System.Collections.Generic.IEnumerable<IReference> InternalHandles{get;}
 /// <summary>
 /// GetReference may return null; InternalHandles never does, though it may be empty.
 /// </summary>
 [CanBeNull]
IReference GetReference([NotNull]IWriteContext context,[NotNull]object subject);}}
