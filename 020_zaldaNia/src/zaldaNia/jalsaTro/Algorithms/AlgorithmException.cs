using System;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms {
	/// <summary>
	/// Exception that signals an unexpected state; it is only thrown when debug checks are enabled.
	/// </summary>
	[Serializable()]
	public class AlgorithmException : Exception {
		public AlgorithmException(string msg) :
			base(msg) {
		}

		public AlgorithmException() :
			this(string.Empty) {
		}

		/// <summary>
		/// Throws with an empty message when debug mode is on.
		/// </summary>
		public static void ThrowIfDebug() {
            ThrowIfDebug(string.Empty);
		}

		public static void ThrowIfDebug(string msg) {
            // The debug check is made on each call, so without debug mode this call does nothing.
            if(ArrayFactory.IsDebugMode()) {
				throw new AlgorithmException(msg);
			}
		}
	}
}
