/*
 * Lets an object carry one arbitrary tag, which may be null.
 */
namespace zaldaNia.Support{using zaldaNia.Support.Annotations;

 public interface ITaggable{[CanBeNull]
object Tag{get;set;}}}
