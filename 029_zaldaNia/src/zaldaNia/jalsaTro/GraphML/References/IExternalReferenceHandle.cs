namespace zaldaNia.jalsaTro.GraphML.References{using zaldaNia.Support.Annotations;public enum ReferenceKind{Internal,External}public interface IReferenceHandle{ReferenceKind ReferenceType{get;}[NotNull]
object Subject{get;}[NotNull]
string Id{get;}}}
