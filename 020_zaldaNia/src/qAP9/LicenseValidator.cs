/*
 * Decides once per process whether a license key string is acceptable, and caches the outcome.
 * Validate takes a lock and runs Check, which parses the key into a flat name/value tree through
 * LicenseData.Parse. Check then runs the tree through an ordered chain: format, signature, product
 * and edition, expiry, version, status and, for restricted licenses, a fingerprint match against
 * bytes gathered by reflection. The first failing step stores an Invalid LicenseResult in the
 * shared static field; if none fails, a Restricted or Unrestricted result is stored. Each stored
 * result is reported immediately through its ToString.
 */
#define TRACE
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace qAP9{
	internal sealed class LicenseValidator{
		/// <summary>
		/// Shared by every caller. Once it is set, Check returns at once, so later keys are never
		/// examined and Validate keeps returning this first result.
		/// </summary>
		private static LicenseValidator.LicenseResult current;

		internal enum LicenseStatus{
			Unrestricted = -41,
			Invalid = 2,
			Restricted = 41
		}

		/// <summary>
		/// Converts UTC ticks to milliseconds (a tick is 100 ns, so there are 10,000 per
		/// millisecond) and subtracts a fixed offset.
		/// </summary>
		public static long GetTimestamp(){
			DateTime e = DateTime.Now;
			e = e.ToUniversalTime();
			return e.Ticks/10000L - 62135604000000L;
		}

		private static void TraceMessage(object message){
			Trace.WriteLine(message);
		}

		internal static LicenseValidator.LicenseResult Validate(string key){
			// Locking on the type object serializes Check, so two threads cannot both see current
			// as null and build competing results.
			lock(typeof (LicenseValidator)){
				LicenseValidator.Check(key);
				return LicenseValidator.current;
			}
		}

		/// <summary>
		/// True only until the first Validate call has stored a result.
		/// </summary>
		internal static bool IsUnchecked(){
			return LicenseValidator.current == null;
		}

		private static void Check(string key){
			if(LicenseValidator.current != null)
				return;
			// The literal "#" skips parsing and records an Invalid result that has no key or
			// expiry.
			if(key == "#"){
				LicenseValidator.current = new LicenseValidator.LicenseResult(LicenseValidator.LicenseStatus.Invalid, VqDx.vqDn, VqDx.vqDn, (string) null, (string) null);
				// ToString is called only for its side effect of reporting the messages; its
				// return value is discarded.
				LicenseValidator.current.ToString();
				return;
			}
			LicenseValidator.LicenseData data = LicenseValidator.LicenseData.Parse(key);
			// Parse returns null for a null key or for a key with an odd number of unescaped '|'
			// fields. The detail text is added only when LicenseManager reports runtime rather
			// than design-time usage.
			if(data == null){
				string detail = null;
				if(System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime)
					detail = VqDx.XqDL;
				LicenseValidator.current = new LicenseValidator.LicenseResult(LicenseValidator.LicenseStatus.Invalid, VqDx.XqDL, detail, (string) null, (string) null);
				LicenseValidator.current.ToString();
				return;
			}
			// The order matters because each step assumes the earlier ones passed; for example,
			// the fingerprint check needs the status from GetStatus. The first failure wins,
			// through Reject.
			try{
				string message;
				if(!LicenseValidator.CheckSignature(data, out message)){
					LicenseValidator.Reject(data, message);
					return;
				}
				if(LicenseValidator.IsExpired(data, out message)){
					LicenseValidator.Reject(data, message);
					return;
				}
				if(!LicenseValidator.CheckVersion(data, out message)){
					LicenseValidator.Reject(data, message);
					return;
				}
				LicenseValidator.LicenseStatus status = LicenseValidator.GetStatus(data, out message);
				if(status == LicenseValidator.LicenseStatus.Invalid){
					LicenseValidator.Reject(data, message);
					return;
				}
				if(!LicenseValidator.CheckFingerprint(data, status, out message)){
					LicenseValidator.Reject(data, message);
					return;
				}
				string text = LicenseValidator.FormatMessage(data);
				// Restricted results keep the message left by CheckFingerprint. Unrestricted
				// results prefix a stored text to the formatted template.
				if(status == LicenseValidator.LicenseStatus.Restricted)
					LicenseValidator.current = new LicenseValidator.LicenseResult(status, message, text, data.Signature, data.Expiry);
				else
					LicenseValidator.current = new LicenseValidator.LicenseResult(status, VqDx.GqDC + ": " + text, text, data.Signature, data.Expiry);
				LicenseValidator.current.ToString();
			} catch (Exception){
				LicenseValidator.current = new LicenseValidator.LicenseResult(LicenseValidator.LicenseStatus.Invalid, VqDx.rqDr, VqDx.rqDr, data.Signature, data.Expiry);
				LicenseValidator.current.ToString();
			}
		}

		/// <summary>
		/// Uses the same text as message and detail. ToString prints the detail only when the
		/// message does not already contain it, so the text appears once.
		/// </summary>
		private static void Reject(LicenseValidator.LicenseData data, string message){
			LicenseValidator.current = new LicenseValidator.LicenseResult(LicenseValidator.LicenseStatus.Invalid, message, message, data.Signature, data.Expiry);
			LicenseValidator.current.ToString();
		}

		/// <summary>
		/// Only restricted licenses that carry a fingerprint list are checked; everything else
		/// passes with the neutral message.
		/// </summary>
		private static bool CheckFingerprint(LicenseValidator.LicenseData data, LicenseValidator.LicenseStatus status, out string message){
			string fingerprints = data.Fingerprints;
			if(fingerprints == null || status == LicenseValidator.LicenseStatus.Unrestricted){
				message = VqDx.GqDC;
				return true;
			}
			// Splits on both commas and spaces and drops empty pieces, so "ab12, CD34" yields
			// "ab12" and "CD34".
			string[] allowed = fingerprints.Split(", ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			try{
				object[] noArguments = new object[0];
				// Builds an object from a type named by a stored string, calls a named method on
				// it to get a sequence, then walks each item through named methods and properties
				// down to a byte sequence. A null at any step skips the item.
				object provider = Type.GetType(VqDx.qq8J).GetConstructor(new Type[0]).Invoke(noArguments);
				object items = provider.GetType().GetMethod(VqDx.Rq8K + VqDx.Tq8r).Invoke(provider, noArguments);
				if(items != null){
					foreach (object item in (IEnumerable) items){
						object member = item.GetType().GetMethod(VqDx.Rq8K + VqDx.rq8C).Invoke(item, noArguments);
						if(member == null)
							continue;
						object declaringType = member.GetType().GetProperty(VqDx.eq8s).GetValue(member, (object[]) null);
						if(declaringType == null)
							continue;
						object assembly = declaringType.GetType().GetProperty(VqDx.Cq8n).GetValue(declaringType, (object[]) null);
						// Skips items whose value equals the same named property read from
						// LicenseValidator's own Type object, so only values from elsewhere can
						// match.
						if(assembly == typeof (Type).GetProperty(VqDx.Cq8n).GetValue(typeof (LicenseValidator), (object[]) null))
							continue;
						object assemblyName = assembly.GetType().GetMethod(VqDx.Rq8K + VqDx.nq8t, new Type[0]).Invoke(assembly, noArguments);
						IEnumerable<byte> bytes = (IEnumerable<byte>) assemblyName.GetType().GetMethod(VqDx.Rq8K + VqDx.lq8a).Invoke(assemblyName, noArguments);
						if(bytes == null)
							continue;
						// Each byte becomes two lowercase hex digits, e.g. {0x0A, 0xAB} gives
						// "0aab". The list comparison ignores case, so "0AAB" in the key also
						// matches.
						string hex = string.Concat(Enumerable.ToArray<string>(Enumerable.Select<byte, string>(bytes, LicenseValidator.ToHex)));
						if(Enumerable.Contains<string>((IEnumerable<string>) allowed, hex, StringComparer.InvariantCultureIgnoreCase)){
							message = VqDx.GqDC;
							return true;
						}
					}
				}
			} catch{
			}
			message = VqDx.CqDt;
			return false;
		}

		/// <summary>
		/// Pads single-digit values, e.g. 10 gives "0a" and 171 gives "ab".
		/// </summary>
		private static string ToHex(byte value){
			if(value >= (byte) 16)
				return Convert.ToString(value, 16);
			return "0" + Convert.ToString(value, 16);
		}

		/// <summary>
		/// Returns null when the key has no template. Otherwise it replaces one ${...} placeholder
		/// with whole days remaining and another with the expiry text, falling back to stored texts
		/// when there is no expiry.
		/// </summary>
		private static string FormatMessage(LicenseValidator.LicenseData data){
			string str = data.MessageTemplate;
			if(str != null){
				string expiry = data.Expiry;
				if(str.IndexOf("${" + VqDx.fq8B + "}", StringComparison.Ordinal) >= 0){
					string days = VqDx.jqDX;
					if(!string.IsNullOrEmpty(expiry)){
						days = "0";
						// Partial days are dropped: an expiry 2.7 days ahead gives TimeSpan.Days =
						// 2. A date already passed leaves "0".
						TimeSpan timeSpan = DateTime.Parse(expiry, (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) - DateTime.Now;
						if(timeSpan > new TimeSpan(0L))
							days = timeSpan.Days.ToString();
					}
					str = System.Text.RegularExpressions.Regex.Replace(str, "\\$\\{" + VqDx.fq8B + "\\}", days);
				}
				if(str.IndexOf("${" + VqDx.Nq8v + "}", StringComparison.Ordinal) >= 0){
					string date = expiry;
					if(string.IsNullOrEmpty(date))
						date = VqDx.WqDJ;
					str = System.Text.RegularExpressions.Regex.Replace(str, "\\$\\{" + VqDx.Nq8v + "\\}", date);
				}
			}
			return str;
		}

		/// <summary>
		/// Checks in order: the format version must parse to exactly 1.0 ("1" and "1.00" also pass,
		/// and non-numeric text throws into Check's catch). Next comes the RSA-style signature.
		/// Last, product and edition must equal stored strings, and the two mismatches share one
		/// message.
		/// </summary>
		private static bool CheckSignature(LicenseValidator.LicenseData data, out string message){
			string str = data.FormatVersion;
			if(string.IsNullOrEmpty(str) || double.Parse(str, (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) != 1.0){
				message = VqDx.LqDg;
				return false;
			}
			if(!data.IsSignatureValid()){
				message = VqDx.TqD5;
				return false;
			}
			if(data.Product != VqDx.kqDz){
				message = VqDx.nqDK;
				return false;
			}
			if(data.Edition != VqDx.lq8I){
				message = VqDx.nqDK;
				return false;
			}
			message = VqDx.GqDC;
			return true;
		}

		/// <summary>
		/// Returns true when expired, and false when there is no expiry entry. When time remains it
		/// also returns false, with a message giving whole days and a different unit string when
		/// the count is exactly 1. The expiry is compared against local DateTime.Now.
		/// </summary>
		private static bool IsExpired(LicenseValidator.LicenseData data, out string message){
			string input = VqDx.Fq8P;
			string g = data.Expiry;
			if(g != null){
				TimeSpan timeSpan = DateTime.Parse(g, (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) - DateTime.Now;
				// A remaining span of zero or less counts as expired.
				if(!(timeSpan <= new TimeSpan(0L))){
					int days = timeSpan.Days;
					if(days == 1)
						input = VqDx.Rq8j;
					message = string.Format(VqDx.LqDw, (object) days, (object) input);
					return false;
				}
				message = VqDx.jqDf;
				return true;
			}
			message = VqDx.GqDC;
			return false;
		}

		/// <summary>
		/// A version entry is required. If a stored required version is non-empty, the entry must
		/// match it exactly. Otherwise the first two dot-separated parts are read as major.minor,
		/// and anything below 3.6 also needs an upgrade date on or after a stored date. Examples:
		/// "4.0.1" passes; "3.5" needs the upgrade date; "3" has only one part and fails.
		/// </summary>
		private static bool CheckVersion(LicenseValidator.LicenseData data, out string message){
			string s1 = data.Version;
			string s2 = data.UpgradeDate;
			if(!string.IsNullOrEmpty(s1)){
				if(!string.IsNullOrEmpty(VqDx.Wq88)){
					if(VqDx.Wq88 != s1){
						message = VqDx.EqDZ;
						return false;
					}
					message = VqDx.GqDC;
					return true;
				}
				string[] strArray = s1.Split('.');
				if(strArray.Length >= 2){
					// Non-numeric parts make int.Parse throw, which lands in the catch and fails
					// with the generic message.
					try{
						int int32_1 = int.Parse(strArray[0]);
						int int32_2 = int.Parse(strArray[1]);
						if(double.Parse(int32_1.ToString() + "." + int32_2.ToString(), (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) < 3.6){
							if(string.IsNullOrEmpty(s2)){
								message = VqDx.EqDZ;
								return false;
							}
							if(!(DateTime.Parse(s2, (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture) >= DateTime.Parse(VqDx.Sq8f, (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture))){
								message = VqDx.YqDy;
								return false;
							}
						}
						message = VqDx.GqDC;
						return true;
					} catch (Exception){
						message = VqDx.rqDr;
						return false;
					}
				}
				message = VqDx.rqDr;
				return false;
			}
			message = VqDx.rqDr;
			return false;
		}

		/// <summary>
		/// Starts as Unrestricted. A restricted entry that parses as true (bool.TryParse accepts
		/// "true" or "True") makes it Restricted; any other text keeps it Unrestricted.
		/// ApplyLicenseType can then override the status.
		/// </summary>
		private static LicenseValidator.LicenseStatus GetStatus(LicenseValidator.LicenseData data, out string message){
			message = string.Empty;
			LicenseValidator.LicenseStatus status = LicenseValidator.LicenseStatus.Unrestricted;
			string str = data.Restricted;
			if(str != null){
				bool result;
				if(!bool.TryParse(str, out result) || !result)
					status = LicenseValidator.LicenseStatus.Unrestricted;
				else
					status = LicenseValidator.LicenseStatus.Restricted;
			}
			LicenseValidator.ApplyLicenseType(data.LicenseType, ref status, ref message);
			return status;
		}

		/// <summary>
		/// A license type equal to one stored string forces Invalid with its own message. Any other
		/// type, including null, leaves status and message unchanged.
		/// </summary>
		private static void ApplyLicenseType(string licenseType, ref LicenseValidator.LicenseStatus status, ref string message){
			if(!(licenseType == VqDx.bq8T))
				return;
			status = LicenseValidator.LicenseStatus.Invalid;
			message = VqDx.sqDW;
		}

		public LicenseValidator(){
		}

		internal sealed class LicenseResult{
			/// <summary>
			/// This field is static and shared by every result. The first result constructed keeps
			/// the requested status, and every later one is built as Invalid.
			/// </summary>
			private static LicenseValidator.LicenseStatus createdMarker = LicenseValidator.LicenseStatus.Invalid;
			private readonly string message;
			private readonly LicenseValidator.LicenseStatus status;
			private readonly string detail;
			private readonly string key;
			private readonly string expiry;

			internal LicenseValidator.LicenseStatus Status{
				get{ return this.status; }
			}

			/// <summary>
			/// The arguments are status, message, detail, key (the signature) and expiry, in that
			/// order.
			/// </summary>
			internal LicenseResult(LicenseValidator.LicenseStatus f, string g, string h, string i, string j){
				this.status = LicenseValidator.LicenseResult.createdMarker == LicenseValidator.LicenseStatus.Restricted ? LicenseValidator.LicenseStatus.Invalid : f;
				this.message = g;
				this.detail = h;
				LicenseValidator.LicenseResult.createdMarker = LicenseValidator.LicenseStatus.Restricted;
				this.key = i;
				this.expiry = j;
			}

			internal string Message{
				get{ return this.message; }
			}

			internal string Detail{
				get{ return this.detail; }
			}

			internal string Key{
				get{ return this.key; }
			}

			internal string Expiry{
				get{ return this.expiry; }
			}

			/// <summary>
			/// Returns an empty string; the real work is reporting. An Invalid result with a
			/// message is written, prefixed by the assembly name, to standard error and to Trace on
			/// two new threads. At design time the fingerprint-failure message is suppressed. The
			/// detail is written separately only when the message does not contain it.
			/// </summary>
			public override string ToString(){
				if(this.status == LicenseValidator.LicenseStatus.Invalid && !string.IsNullOrEmpty(this.message)){
					if(System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime || this.message != VqDx.CqDt){
						new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(Console.Error.WriteLine)).Start((object) (typeof (LicenseValidator.LicenseResult).Assembly.GetName().Name + ": " + this.message));
						new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(LicenseValidator.TraceMessage)).Start((object) (typeof (LicenseValidator.LicenseResult).Assembly.GetName().Name + ": " + this.message));
					}
				}
				if(!string.IsNullOrEmpty(this.detail) && !this.message.Contains(this.detail)){
					new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(Console.Error.WriteLine)).Start((object) this.detail);
					new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(LicenseValidator.TraceMessage)).Start((object) this.detail);
				}
				return "";
			}
		}

		/// <summary>
		/// Holds a parsed key as a root ElementNode whose children are name/value nodes in key
		/// order. It exposes each field by name and verifies the signature over a tag-wrapped
		/// rendering of that tree.
		/// </summary>
		internal sealed class LicenseData{
			private readonly LicenseValidator.LicenseData.ElementNode root;

			private LicenseData(LicenseValidator.LicenseData.ElementNode r){
				root = r;
			}

			/// <summary>
			/// Scans the root's direct children in order; when names are duplicated, the first one
			/// wins.
			/// </summary>
			private LicenseValidator.LicenseData.Node Find(string name){
				using(List<LicenseValidator.LicenseData.Node>.Enumerator enumerator = root.Children.GetEnumerator()){
					while(enumerator.MoveNext()){
						LicenseValidator.LicenseData.Node current = enumerator.Current;
						if(current.Name == name)
							return current;
					}
				}
				return null;
			}

			public string GetValue(string name){
				LicenseValidator.LicenseData.Node node = this.Find(name);
				if(node == null)
					return (string) null;
				return this.ValueOf(node);
			}

			private string ValueOf(LicenseValidator.LicenseData.Node node){
				if(node is LicenseValidator.LicenseData.ValueNode)
					return ((LicenseValidator.LicenseData.ValueNode) node).Value;
				return (string) null;
			}

			/// <summary>
			/// Returns an empty array when the named node is missing or is not an element.
			/// Otherwise it returns the values of the element's children that have the given name,
			/// skipping children that hold no value.
			/// </summary>
			public string[] GetValues(string name, string childName){
				LicenseValidator.LicenseData.Node node = this.Find(name);
				if(node != null){
					if(!(node is LicenseValidator.LicenseData.ElementNode))
						return new string[0];
					LicenseValidator.LicenseData.ElementNode element = (LicenseValidator.LicenseData.ElementNode) node;
					List<string> stringList = new List<string>();
					using(List<LicenseValidator.LicenseData.Node>.Enumerator enumerator = element.Children.GetEnumerator()){
						while(enumerator.MoveNext()){
							LicenseValidator.LicenseData.Node current = enumerator.Current;
							if(current.Name == childName){
								string value = this.ValueOf(current);
								if(value != null)
									stringList.Add(value);
							}
						}
					}
					return stringList.ToArray();
				}
				return new string[0];
			}

			public string Version{
				get{ return this.GetValue(VqDx.jq8Y); }
			}

			public string FormatVersion{
				get{ return this.GetValue(VqDx.Sq8m); }
			}

			public string LicenseType{
				get{ return this.GetValue(VqDx.kq8O); }
			}

			public string Product{
				get{ return this.GetValue(VqDx.Qq8h); }
			}

			public string Edition{
				get{ return this.GetValue(VqDx.pq81); }
			}

			public string Expiry{
				get{ return this.GetValue(VqDx.Dq8G); }
			}

			public string[] Entries{
				get{ return this.GetValues(VqDx.Nq8H, VqDx.Bq8A); }
			}

			public string Restricted{
				get{ return this.GetValue(VqDx.Pq8q); }
			}

			public string Licensee{
				get{ return this.GetValue(VqDx.PqD4); }
			}

			public string Company{
				get{ return this.GetValue(VqDx.dqDS); }
			}

			public string Contact{
				get{ return this.GetValue(VqDx.kqDQ); }
			}

			public string UpgradeDate{
				get{ return this.GetValue(VqDx.nq83); }
			}

			public string LicenseId{
				get{ return this.GetValue(VqDx.uq8u); }
			}

			public string MessageTemplate{
				get{ return this.GetValue(VqDx.eq8R); }
			}

			public string Fingerprints{
				get{ return this.GetValue(VqDx.Vq8p); }
			}

			/// <summary>
			/// Lowercased so later hex handling does not depend on the case used in the key.
			/// </summary>
			public string Signature{
				get{
					string input = this.GetValue(VqDx.Xq8l);
					if(input != null)
						return input.ToLower();
					return input;
				}
			}

			/// <summary>
			/// Reads the signature as a hex integer s and accepts it when s^65537 mod n equals the
			/// SHA-1 hash of BuildSignedText, read as a big-endian integer. Here n is a stored hex
			/// modulus. A missing signature fails.
			/// </summary>
			internal bool IsSignatureValid(){
				string hex = this.Signature;
				if(hex != null){
					System.Security.Cryptography.SHA1CryptoServiceProvider cryptoServiceProvider = new System.Security.Cryptography.SHA1CryptoServiceProvider();
					try{
						cryptoServiceProvider.Initialize();
						byte[] hash = cryptoServiceProvider.ComputeHash(System.Text.Encoding.UTF8.GetBytes(this.BuildSignedText()));
						// The leading "0" stops BigInteger.Parse from reading a high first hex
						// digit as a negative two's-complement value: "ff" would parse as -1,
						// while "0ff" parses as 255.
						System.Numerics.BigInteger bigInteger1 = System.Numerics.BigInteger.Parse("0" + hex, System.Globalization.NumberStyles.HexNumber);
						System.Numerics.BigInteger bigInteger2 = System.Numerics.BigInteger.Parse("0" + VqDx.eq8W, System.Globalization.NumberStyles.HexNumber);
						System.Numerics.BigInteger bigInteger3 = System.Numerics.BigInteger.ModPow(bigInteger1, (System.Numerics.BigInteger) 65537, bigInteger2);
						System.Numerics.BigInteger bigInteger4 = (System.Numerics.BigInteger) 256;
						System.Numerics.BigInteger bigInteger5 = System.Numerics.BigInteger.Zero;
						// Accumulates the bytes big-endian, e.g. {0x01, 0x02} gives 1×256 + 2 =
						// 258.
						foreach (byte num in hash){
							bigInteger5 *= bigInteger4;
							bigInteger5 += (System.Numerics.BigInteger) num;
						}
						return bigInteger5.Equals(bigInteger3);
					} finally{
						if(cryptoServiceProvider != null)
							((IDisposable) cryptoServiceProvider).Dispose();
					}
				} else
					return false;
			}

			/// <summary>
			/// Produces a stored prefix followed by the tree rendered as nested tags. Fields keep
			/// their key order, so reordering them changes the hash.
			/// </summary>
			private string BuildSignedText(){
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(1024);
				stringBuilder.Append(VqDx.Jq8o);
				this.AppendNode((LicenseValidator.LicenseData.Node) this.root, stringBuilder);
				return stringBuilder.ToString();
			}

			private void AppendNode(LicenseValidator.LicenseData.Node node, System.Text.StringBuilder builder){
				// Leaves out the signature node itself, so the signature is not part of the text
				// it signs. For key "a|1|b|2" the output is the prefix, then the root's tag, then
				// "<a>1</a><b>2</b>", then the closing root tag.
				if(node.Name == VqDx.Xq8l)
					return;
				builder.Append('<').Append(node.Name).Append('>');
				if(node is LicenseValidator.LicenseData.ValueNode)
					builder.Append(((LicenseValidator.LicenseData.ValueNode) node).Value);
				else{
					using(List<LicenseValidator.LicenseData.Node>.Enumerator enumerator = ((LicenseValidator.LicenseData.ElementNode) node).Children.GetEnumerator()){
						while(enumerator.MoveNext())
							this.AppendNode(enumerator.Current, builder);
					}
				}
				builder.Append("</").Append(node.Name).Append('>');
			}

			/// <summary>
			/// Fields alternate name and value, separated by a '|' that is not preceded by a
			/// backslash. Values unescape "\|" to "|" and "\\" to "\"; names are kept as split. An
			/// odd field count reads past the array, and that or any other exception returns null.
			/// Example: "a|x\|y" gives a = "x|y", while "a" alone gives null.
			/// </summary>
			internal static LicenseValidator.LicenseData Parse(string key){
				if(key == null)
					return (LicenseValidator.LicenseData) null;
				try{
					LicenseValidator.LicenseData.ElementNode element = new LicenseValidator.LicenseData.ElementNode(VqDx.kq8V);
					string[] strArray = System.Text.RegularExpressions.Regex.Split(key, "(?<!\\\\)\\|");
					int index = 0;
					while(index < strArray.Length){
						string str = strArray[index];
						++index;
						element.Children.Add((LicenseValidator.LicenseData.Node) new LicenseValidator.LicenseData.ValueNode(str, strArray[index].Replace("\\|", "|").Replace("\\\\", "\\")));
						++index;
					}
					return new LicenseValidator.LicenseData(element);
				} catch (Exception){
					return (LicenseValidator.LicenseData) null;
				}
			}

			internal abstract class Node{
				private string name;

				protected Node(string r){
					this.Name = r;
				}

				public string Name{
					get{ return this.name; }
					private set{ this.name = value; }
				}
			}

			internal class ValueNode:LicenseValidator.LicenseData.Node{
				private string value;

				public ValueNode(string r, string s)
					: base(r){
					this.Value = s;
				}

				public string Value{
					get{ return this.value; }
					private set{ this.value = value; }
				}
			}

			internal class ElementNode:LicenseValidator.LicenseData.Node{
				/// <summary>
				/// Public and mutable; insertion order is the order used by Find and by the signed
				/// text.
				/// </summary>
				public List<LicenseValidator.LicenseData.Node> Children;

				public ElementNode(string r)
					: base(r){
					this.Children = new List<LicenseValidator.LicenseData.Node>();
				}
			}
		}
	}
}
