/*
 * Stores mappers and metadata, each keyed by a tag object. GetMapper and GetMetadata are annotated
 * as possibly null, so callers must check their results.
 */
using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
    public interface ITagRegistry
    {
        [CanBeNull]
        zaldaNia.Canvas.Model.IMapper<K, V> GetMapper<K, V>([NotNull] object tag);

        void RegisterMapper<K, V>([NotNull] object tag, [NotNull] zaldaNia.Canvas.Model.IMapper<K, V> mapper);

        void UnregisterTag([NotNull] object tag);

        [NotNull]
        IEnumerable<object> RegisteredTags
        {
            get;
        }

        [CanBeNull]
        IKeyValueTypes GetMetadata([NotNull] object tag);

        void SetMetadata([NotNull] object tag, [NotNull] IKeyValueTypes metadata);
    }
}
