/*
 * Exposes an optional tag object that can be read and set.
 */
namespace zaldaNia.Support
{
    using zaldaNia.Support.Annotations;

    public interface ITaggable
    {
        [CanBeNull]
        object Tag { get; set; }
    }
}
