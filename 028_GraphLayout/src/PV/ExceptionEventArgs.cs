/*
 * Event data holding an exception, fixed when constructed, and a Cancel flag that any holder of
 * the instance can read and change.
 */
using System;

namespace PV {
	public sealed class ExceptionEventArgs : System.EventArgs {
		private System.Exception exception;
    	private bool cancel;

		public ExceptionEventArgs(System.Exception exception) {
			this.Exception = exception;
    	}

		/// <summary>
		/// Chains to the other constructor with null, so Exception stays null.
		/// </summary>
		public ExceptionEventArgs() : this(default(System.Exception)) {
		}

    	public System.Exception Exception {
			get {
				return this.exception;
			}
			// Private, so only the constructors assign Exception.
			private set {
				this.exception = value;
			}
		}

    	public bool Cancel {
			get {
				return this.cancel;
			}
			set {
				this.cancel = value;
			}
		}
	}
}
