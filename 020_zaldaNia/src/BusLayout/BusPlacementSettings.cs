/*
 * Holds two limits on how many nodes go before and after a bus, which the setters keep
 * non-negative, plus two static data-provider keys, one for an int and one for a bool.
 */
using System;

namespace BusLayout {
    public class BusPlacementSettings {
        /// <summary>
        /// Both limits start at 0 until a setter runs.
        /// </summary>
        int maxNodesBeforeBus;
        int maxNodesAfterBus;
        public virtual int GetMaxNodesBeforeBus() {
            return maxNodesBeforeBus;
        }
        public virtual void SetMaxNodesBeforeBus(int value) {
            // A negative value throws ArgumentException and leaves the stored limit unchanged,
            // while zero is accepted.
            if (value < 0) {
                throw new System.ArgumentException("Maximum nodes before bus value must not be negative.");
            }

            maxNodesBeforeBus = value;
        }
        public virtual int GetMaxNodesAfterBus() {
            return maxNodesAfterBus;
        }
        public virtual void SetMaxNodesAfterBus(int value) {
            // Uses the same check as the before-bus setter, so both limits keep the same range.
            if (value < 0) {
                throw new System.ArgumentException("Maximum nodes after bus value must not be negative.");
            }

            maxNodesAfterBus = value;
        }
        /// <summary>
        /// Both keys share the declaring type and the "BusDescriptor" string, and differ only in
        /// their name and value type.
        /// </summary>
        [DataProviderKey] public static readonly DpKey<int> RootOffsetDpKey = new DpKey<int>(typeof(BusPlacementSettings), "BusDescriptor",
            "RootOffsetDpKey");
        [DataProviderKey] public static readonly DpKey<bool> PlaceBeforeBusDpKey = new DpKey<bool>(typeof(BusPlacementSettings), "BusDescriptor",
            "PlaceBeforeBusDpKey");
    }
}
