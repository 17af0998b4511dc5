/*
 * Holds two item-key bindings and two per-edge style maps. ApplyLayout hands each of them to a
 * base-class helper under a fixed AlgorithmCore key. The key bindings go through
 * ApplyDefaultedMapping and the style maps go through ApplyNodeMapping. Every property builds its
 * value on first read, so a caller can fill the returned object in place without assigning it
 * first.
 */
namespace GraphLayout {
    using zaldaNia.Graph;
    public class BendSerializer: LayoutBindingBase {
        [GraphCore.NotNull]
        public SelectedItemBinding<GraphCore.IEdge> ElementKeys {
            // Built on first read with ValueSource set to the same key that ApplyLayout registers
            // it under; assigning null makes the next read build this default again.
            get => elementKeys ??= new() {
                ValueSource = AlgorithmCore.NodeKeys.ElementKeysKey
            };

            set => elementKeys = value;
        }

        private SelectedItemBinding<GraphCore.IEdge> elementKeys;


        [GraphCore.NotNull]
        public SelectedItemBinding<INode> NodeKeys {
            // Same lazy default as ElementKeys, but its value source and registration key is
            // NodeKeys.NodeKeysKey.
            get => nodeKeys ??= new() {
                ValueSource = AlgorithmCore.NodeKeys.NodeKeysKey
            };

            set => nodeKeys = value;
        }

        private SelectedItemBinding<INode> nodeKeys;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> FirstStyles {
            get => firstStyles ??= new();
            set => firstStyles = value;
        }

        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> firstStyles;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> SecondStyles {
            get => secondStyles ??= new();
            set => secondStyles = value;
        }

        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> secondStyles;


        /// <summary>
        /// Reads the backing fields rather than the properties, so a binding or map that was never
        /// read or assigned reaches its helper as null instead of its default.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter a, AlgorithmCore.ArchiveScope b, AlgorithmCore.GraphLayoutData c) {
            ApplyDefaultedMapping(
                a,
                AlgorithmCore.NodeKeys.ElementKeysKey,
                elementKeys
            );

            ApplyDefaultedMapping(
                a,
                AlgorithmCore.NodeKeys.NodeKeysKey,
                nodeKeys
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.EdgeKeyTable.FirstStyleKey,
                firstStyles
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.EdgeKeyTable.SecondStyleKey,
                secondStyles
            );
        }
    }
}
