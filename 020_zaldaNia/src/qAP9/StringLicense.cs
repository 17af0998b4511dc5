/*
 * Wraps a key string as a System.ComponentModel License with a settable Validated flag. Dispose
 * clears the key, after which LicenseKey and ToString return null.
 */
using System.ComponentModel;

namespace qAP9{
	internal sealed class StringLicense:License{
		private string key;
		private bool validated;

		internal StringLicense(string b){
			key = b;
		}

		public override void Dispose(){
			key = (string) null;
		}

		public override string LicenseKey{
			get{ return key; }
		}

		internal bool Validated{
			get{ return validated; }
			set{ validated = value; }
		}

		public override string ToString(){
			return key;
		}
	}
}
