/*
 * Event data carrying a set of snap results, the subset that was applied, and the VVOM snap state.
 * All three are plain settable references and start out null.
 */
using System;
using System.Collections.Generic;

namespace zxGs
{
    internal class SnapResultsEventArgs : EventArgs
    {
        [global::System.Runtime.CompilerServices.SpecialName]
        public IEnumerable<Ix2O> GetSnapResults()
        {
            return this.snapResults;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public void SetSnapResults(IEnumerable<Ix2O> value)
        {
            this.snapResults = value;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public IEnumerable<Ix2O> GetAppliedSnapResults()
        {
            return this.appliedSnapResults;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public void SetAppliedSnapResults(IEnumerable<Ix2O> value)
        {
            this.appliedSnapResults = value;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public VVOM GetSnapState()
        {
            return this.snapState;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public void SetSnapState(VVOM value)
        {
            this.snapState = value;
        }

        /// <summary>
        /// A single shared instance with public setters, so anything set on it is seen by every
        /// user of Default.
        /// </summary>
        public static readonly SnapResultsEventArgs Default = new SnapResultsEventArgs();

        private IEnumerable<Ix2O> snapResults;

        private IEnumerable<Ix2O> appliedSnapResults;

        private VVOM snapState;
    }
}
