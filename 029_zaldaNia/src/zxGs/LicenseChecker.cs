/*
 * Checks a license key once per process and caches the outcome in a static LicenseResult. Validate
 * locks on the type and calls Evaluate, which returns at once when a result already exists.
 * Evaluate parses the key into name/value pairs, then applies format, signature, product and
 * platform, expiry, version, kind and caller-token checks in that order, storing the first failure
 * as a Msg result. A key passing all of them gets the kind from GetKind and text from
 * FormatMessage. Each new result's ToString is called straight away, which writes its message and
 * detail to standard error and Trace on new threads.
 */
namespace zxGs
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Diagnostics;
   using System.Globalization;
   using System.Linq;
   using System.Numerics;
   using System.Security.Cryptography;
   using System.Text;
   using System.Text.RegularExpressions;
   using System.Threading;

   internal sealed partial class LicenseChecker
   {
      /// <summary>
      /// Immutable outcome of one evaluation; its ToString is used for its output side effects, not
      /// for its return value.
      /// </summary>
      internal sealed class LicenseResult
      {
         private readonly string message;

         /// <summary>
         /// Shared across all instances: it starts as Msg and is set to MsgBox by the first
         /// constructor call.
         /// </summary>
         private static s3r5 previousKind = s3r5.Msg;

         private readonly string detail;

         private readonly string signature;
         private readonly string expiry;

         internal s3r5 Kind
         {
            get { return kind; }
         }

         private readonly s3r5 kind;

         internal LicenseResult(s3r5 kind, string message, string
         detail, string signature, string expiry)
         {
            // Only the first LicenseResult ever built keeps the kind passed in; because
            // previousKind is MsgBox after that, every later one becomes Msg.
            this.kind = previousKind == s3r5.MsgBox ? s3r5.Msg : kind;
            this.message = message;
            this.detail = detail;
            previousKind = s3r5.MsgBox;
            this.signature = signature;
            this.expiry = expiry;
         }

         internal string Message { get { return message; } }

         internal string Detail { get { return detail; } }

         internal string Signature { get { return signature; } }

         internal string Expiry { get { return expiry; } }

         public override string ToString()
         {
            // Output needs kind Msg and a non-empty message, and at design time the sVxO message
            // is not shown.
            if (kind == s3r5.Msg && !string.IsNullOrEmpty(message))
            {
               if (LicenseManager.UsageMode == LicenseUsageMode.Runtime || message != HVxL.sVxO)
               {
                  string text = this.GetType().Assembly.GetName().Name + ": " + message;
                  // Each write runs on its own new thread, so the call returns without waiting and
                  // the order of output is not fixed.
                  new Thread(new ParameterizedThreadStart(Console.Error.WriteLine)).Start(text);
                  new Thread(new ParameterizedThreadStart(WriteTrace)).Start(text);
               }
            }

            // The detail is written only when it adds text the message does not already contain.
            if (!string.IsNullOrEmpty(detail) && !message.Contains(detail))
            {
               new Thread(new ParameterizedThreadStart(Console.Error.WriteLine)).Start(detail);
               new Thread(new ParameterizedThreadStart(WriteTrace)).Start(detail);
            }

            return "";
         }
      }

      /// <summary>
      /// Ticks divided by 10000 gives milliseconds since 0001-01-01 UTC; the fixed offset of
      /// 62135604000000 ms is then subtracted.
      /// </summary>
      public static long GetTimeMillis()
      {
         DateTime localtime = DateTime.Now;
         DateTime universaltime =
         localtime.ToUniversalTime();
         return universaltime.Ticks / 10000L - 62135604000000L;
      }

      private static void WriteTrace(object message)
      {
         Trace.WriteLine(message);
      }

      /// <summary>
      /// Null until the first evaluation finishes; after that it is never replaced, so later keys
      /// are ignored.
      /// </summary>
      private static LicenseResult result;

      internal static LicenseResult Validate(string key)
      {
         // The lock makes the null test and the assignment in Evaluate one step, so concurrent
         // first calls evaluate only once.
         lock (typeof(LicenseChecker))
         {
            Evaluate(key);
            return result;
         }
      }

      internal static bool IsUnvalidated()
      {
         return result == null;
      }

      private static void Evaluate(string key)
      {
         if (result != null)
         {
            return;
         }

         // The key "#" is a special case that yields a Msg result without parsing.
         if (key == "#")
         {
            result = new LicenseResult(s3r5.Msg, HVxL.DVxU, HVxL.DVxU, null, null);
            result.ToString();
            return;
         }

         LicenseData data = LicenseData.Parse(key);
         if (data == null)
         {
            string detail = null;
            // The parse-failure detail is only filled in runtime mode; at design time just the
            // message remains.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {
               detail = HVxL.fVx7;
            }

            result = new LicenseResult(s3r5.Msg, HVxL.fVx7, detail, null, null);
            result.ToString();
            return;
         }

         // Any exception from the checks, such as DateTime.Parse on a malformed expiry or a
         // non-numeric format, ends in the catch below with vVxq.
         try
         {
            string message;
            if (!CheckSignature(data, out message))
            {
               result = new LicenseResult(s3r5.Msg, message, message, data.Signature, data.Expiry);
               result.ToString();
               return;
            }

            // CheckExpiry is inverted: true means expired. A future expiry returns false with a
            // days-left message that later steps overwrite.
            if (CheckExpiry(data, out message))
            {
               result = new LicenseResult(s3r5.Msg, message, message, data.Signature, data.Expiry);
               result.ToString();
               return;
            }

            if (!CheckVersion(data, out message))
            {
               result = new LicenseResult(s3r5.Msg, message, message, data.Signature, data.Expiry);
               result.ToString();
               return;
            }

            // A Msg kind here comes from ApplyType and means the key's type value is rejected.
            s3r5 kind = GetKind(data, out message);
            if (kind == s3r5.Msg)
            {
               result = new LicenseResult(s3r5.Msg, message, message, data.Signature, data.Expiry);
               result.ToString();
               return;
            }

            if (!CheckCallers(data, kind, out message))
            {
               result = new LicenseResult(s3r5.Msg, message, message, data.Signature, data.Expiry);
               result.ToString();
               return;
            }

            string text = FormatMessage(data);
            // MsgBox keeps CheckCallers' message and puts the formatted text in the detail; other
            // kinds prefix that text with dVxC.
            if (kind == s3r5.MsgBox)
            {
               result = new LicenseResult(kind, message, text, data.Signature, data.Expiry);
               result.ToString();
               return;
            }

            result = new LicenseResult(kind, HVxL.dVxC + ": " + text, text, data.Signature, data.Expiry);
            result.ToString();
         }
         catch (Exception)
         {
            result = new LicenseResult(s3r5.Msg, HVxL.vVxq, HVxL.vVxq, data.Signature, data.Expiry);
            result.ToString();
         }
      }

      private static bool CheckCallers(LicenseData data, s3r5 kind, out string message)
      {
         string tokens = data.PublicKeyTokens;
         // Without a token list, or when the kind is Undefined, no caller check takes place.
         if (tokens == null || kind == s3r5.Undefined)
         {
            message = HVxL.dVxC;
            return true;
         }

         // Tokens may be separated by commas, spaces or both; empty entries are dropped.
         string[] allowed =
         tokens.Split(", ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
         try
         {
            object[] noArgs = new object[0];
            // The type and member names used here come from HVxL and are resolved by reflection;
            // each item is followed to its declaring type and then to an assembly value.
            object trace = Type.GetType(HVxL.yV39).GetConstructor(new Type[0]).Invoke(noArgs);
            object frames = trace.GetType().GetMethod(HVxL.tV3Q + HVxL.mV3q).Invoke(trace, noArgs);
            if (frames != null)
            {
               foreach (object frame in (IEnumerable)frames)
               {
                  object method = frame.GetType().GetMethod(HVxL.tV3Q + HVxL.tV3C).Invoke(frame, noArgs);
                  if (method == null) continue;
                  object declaringType = method.GetType().GetProperty(HVxL.RV3N).GetValue(method, null);
                  if (declaringType == null) continue;
                  object assembly = declaringType.GetType().GetProperty(HVxL.hV3U).GetValue(declaringType, null);
                  // Entries whose assembly equals LicenseChecker's own are skipped, so only
                  // outside callers can match.
                  if (assembly == typeof(Type).GetProperty(HVxL.hV3U).GetValue(typeof(LicenseChecker), null)) continue;
                  object assemblyName = assembly.GetType().GetMethod(HVxL.tV3Q + HVxL.CV3O, new Type[0]).Invoke(assembly, noArgs);
                  IEnumerable<byte> token = (IEnumerable<byte>)assemblyName.GetType().GetMethod(HVxL.tV3Q + HVxL.pV3I).Invoke(assemblyName, noArgs);
                  if (token == null) continue;
                  // Each byte becomes two lowercase hex digits, so bytes 0x0a and 0xff give
                  // "0aff"; the comparison with the allowed list ignores case.
                  string hex = string.Concat(token.Select(b => b >= 16 ? Convert.ToString(b, 16) : "0" + Convert.ToString(b, 16)).ToArray());
                  if (allowed.Contains(hex, StringComparer.InvariantCultureIgnoreCase))
                  {
                     message = HVxL.dVxC;
                     return true;
                  }
               }
            }
         }
         catch { }

         // Reached when no entry matches or any reflective step throws, since the catch above
         // swallows every exception.
         message = HVxL.sVxO;
         return false;
      }

      /// <summary>
      /// Fills "${...}" placeholders in the key's message with the days left and the expiry date; a
      /// null message is returned as null.
      /// </summary>
      private static string FormatMessage(LicenseData data)
      {
         string text = data.Message;
         if (text != null)
         {
            string expiry = data.Expiry;
            if (text.IndexOf("${" + HVxL.RV3B + "}", StringComparison.Ordinal) >= 0)
            {
               // With no expiry the days placeholder gets IVx4; a past expiry gives "0"; otherwise
               // whole days remain, so 10.5 days left gives "10".
               string days = HVxL.IVx4;
               if (!string.IsNullOrEmpty(expiry))
               {
                  days = "0";
                  TimeSpan remaining = DateTime.Parse(expiry, CultureInfo.InvariantCulture) - DateTime.Now;
                  if (remaining > new TimeSpan(0L))
                  {
                     days = remaining.Days.ToString();
                  }
               }

               string daysPattern = "\\$\\{" + HVxL.RV3B + "\\}";
               // Regex.Replace swaps every occurrence of the placeholder, not just the first.
               text = Regex.Replace(text, daysPattern, days);
            }

            if (text.IndexOf("${" + HVxL.QV3M + "}", StringComparison.Ordinal) >= 0)
            {
               string datePattern = "\\$\\{" + HVxL.QV3M + "\\}";
               string date = expiry;
               // With no expiry the date placeholder becomes YVx9; otherwise the raw expiry string
               // is inserted unchanged.
               if (string.IsNullOrEmpty(date))
               {
                  date = HVxL.YVx9;
               }

               text = Regex.Replace(text, datePattern, date);
            }
         }

         return text;
      }

      private static bool CheckSignature(LicenseData data, out string message)
      {
         string format = data.Format;
         // The format must parse to exactly 1, so "1" and "1.0" pass; non-numeric text throws and
         // is caught by Evaluate.
         if (string.IsNullOrEmpty(format) || double.Parse(format, CultureInfo.InvariantCulture) != 1)
         {
            message = HVxL.cVxl;
            return false;
         }

         if (!data.HasValidSignature())
         {
            message = HVxL.MVxr;
            return false;
         }

         // Product and platform mismatches share the bVxQ message.
         if (data.Product != HVxL.pVxp)
         {
            message = HVxL.bVxQ;
            return false;
         }

         if (data.Platform != HVxL.qV3v)
         {
            message = HVxL.bVxQ;
            return false;
         }

         message = HVxL.dVxC;
         return true;
      }

      private static bool CheckExpiry(LicenseData data, out string message)
      {
         string unit = HVxL.qVxt;
         string expiry = data.Expiry;
         if (expiry == null)
         {
            message = HVxL.dVxC;
            return false;
         }

         TimeSpan remaining = DateTime.Parse(expiry, CultureInfo.InvariantCulture) - DateTime.Now;
         // A zero or negative remaining time counts as expired.
         if (remaining <= new TimeSpan(0L))
         {
            message = HVxL.XVx2;
            return true;
         }

         int days = remaining.Days;
         // Picks the singular unit for exactly one whole day and keeps qVxt for every other count,
         // including 0.
         if (days == 1)
         {
            unit = HVxL.xVxu;
         }

         message = string.Format(HVxL.pVxH, days, unit);
         return false;
      }

      private static bool CheckVersion(LicenseData data, out string message)
      {
         string version = data.Version;
         string issued = data.IssueDate;
         if (string.IsNullOrEmpty(version))
         {
            message = HVxL.vVxq;
            return false;
         }

         // When vV36 is set, the key's version must equal it exactly and the numeric rule below is
         // skipped.
         if (!string.IsNullOrEmpty(HVxL.vV36))
         {
            if (HVxL.vV36 != version)
            {
               message = HVxL.sVxJ;
               return false;
            }

            message = HVxL.dVxC;
            return true;
         }

         string[] parts = version.Split('.');
         if (parts.Length < 2)
         {
            message = HVxL.vVxq;
            return false;
         }

         try
         {
            int major = int.Parse(parts[0]);
            int minor = int.Parse(parts[1]);
            // Only major and minor count: "3.5.2" gives 3.5, below 3.6, so the issue date must be
            // on or after BV32; "4.0" passes without a date check.
            if (double.Parse(major + "." + minor, CultureInfo.InvariantCulture) < 3.6)
            {
               if (string.IsNullOrEmpty(issued))
               {
                  message = HVxL.sVxJ;
                  return false;
               }

               DateTime issueDate = DateTime.Parse(issued, CultureInfo.InvariantCulture);
               DateTime requiredDate = DateTime.Parse(HVxL.BV32, CultureInfo.InvariantCulture);
               if (!(issueDate >= requiredDate))
               {
                  message = HVxL.cVx1;
                  return false;
               }

               message = HVxL.dVxC;
               return true;
            }

            message = HVxL.dVxC;
            return true;
         }
         catch (Exception)
         {
            message = HVxL.vVxq;
            return false;
         }
      }

      /// <summary>
      /// Derives the kind: a Flag of "true" in any case gives MsgBox, other or unparsable values
      /// give Undefined, and ApplyType can then force Msg.
      /// </summary>
      private static s3r5 GetKind(LicenseData data, out string
      message)
      {
         message = string.Empty;
         s3r5 kind = s3r5.Undefined;
         string flag = data.Flag;
         if (flag != null)
         {
            bool value;
            // The non-short-circuit & is harmless here because TryParse sets value to false on
            // failure.
            if (bool.TryParse(flag, out value) & value)
            {
               kind = s3r5.MsgBox;
            }
            else
            {
               kind = s3r5.Undefined;
            }
         }

         ApplyType(data.Type, ref kind, ref message);
         return kind;
      }

      /// <summary>
      /// Overrides the kind with Msg and message hVx5 only when the type equals BV3S; any other
      /// type leaves both unchanged.
      /// </summary>
      private static void ApplyType(string type, ref s3r5 kind, ref string
      message)
      {
         if (type == HVxL.BV3S) { kind = s3r5.Msg; message = HVxL.hVx5; }
      }

      /// <summary>
      /// Key contents as a tree: a root GroupNode whose children are the name/value pairs produced
      /// by Parse.
      /// </summary>
      internal sealed class LicenseData
      {
         private readonly GroupNode root;

         private LicenseData(GroupNode root)
         {
            this.root = root;
         }

         /// <summary>
         /// Looks at direct children of the root only; with duplicate names the first one wins.
         /// </summary>
         private Node FindNode(string name)
         {
            return root.Children.FirstOrDefault(r => r.Name == name);
         }

         public string GetValue(string name)
         {
            Node node = FindNode(name);
            if (node != null) return GetText(node); return null;
         }

         private string GetText(Node node)
         {
            ValueNode valueNode = node as ValueNode; if (valueNode != null) return valueNode.Value; return null;
         }

         /// <summary>
         /// Collects every value named name inside the group groupName; a missing group, or a name
         /// that is a plain value, gives an empty array.
         /// </summary>
         public string[] GetValues(string groupName, string name)
         {
            Node node = FindNode(groupName);
            if (node is GroupNode)
            {
               GroupNode group = (GroupNode)node;
               List<string> values = new List<string>();
               foreach (Node child in group.Children)
               {
                  if (child.Name != name) continue;
                  string value = GetText(child);
                  if (value != null) values.Add(value);
               }

               return values.ToArray();
            }

            return new string[0];
         }

         public string Version { get { return GetValue(HVxL.pVxz); } }

         public string Format { get { return GetValue(HVxL.PV3w); } }

         public string Type { get { return GetValue(HVxL.HV3E); } }

         public string Product { get { return GetValue(HVxL.XVxF); } }

         public string Platform { get { return GetValue(HVxL.eV3c); } }

         public string Expiry { get { return GetValue(HVxL.jVxY); } }

         public string[] Entries { get { return GetValues(HVxL.NVxX, HVxL.dVxD); } }

         public string Flag { get { return GetValue(HVxL.YVxs); } }

         public string Licensee { get { return GetValue(HVxL.tVxA); } }

         public string Contact { get { return GetValue(HVxL.UVxk); } }

         public string LicenseId { get { return GetValue(HVxL.vVxT); } }

         public string IssueDate { get { return GetValue(HVxL.SV3P); } }

         public string Distribution { get { return GetValue(HVxL.WV3W); } }

         public string Message { get { return GetValue(HVxL.SVxh); } }

         public string PublicKeyTokens { get { return GetValue(HVxL.BV3x); } }

         /// <summary>
         /// Lowercased so the hex text parses the same whatever case the key used.
         /// </summary>
         public string Signature
         {
            get
            {
               string value = GetValue(HVxL.MVxn); if (value != null) return value.ToLower(); return value;
            }
         }

         /// <summary>
         /// Verifies a textbook RSA signature: SHA-1 of the canonical text must equal
         /// signature^65537 mod the HVxL.fV35 modulus.
         /// </summary>
         internal bool HasValidSignature()
         {
            string signature = Signature;
            if (signature == null)
            {
               return false;
            }

            string text = GetCanonicalText();
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            try
            {
               sha.Initialize();
               byte[] hash = sha.ComputeHash(bytes);
               // The leading "0" stops BigInteger's hex parsing from reading a high first digit as
               // a negative number.
               BigInteger signatureValue = BigInteger.Parse("0" + signature, NumberStyles.HexNumber);
               BigInteger modulus = BigInteger.Parse("0" + HVxL.fV35, NumberStyles.HexNumber);
               BigInteger decrypted = BigInteger.ModPow(signatureValue, (BigInteger)65537, modulus);
               BigInteger radix = (BigInteger)256;
               BigInteger hashValue = BigInteger.Zero;
               // Reads the hash as a big-endian integer, so bytes 01 02 give 1*256+2 = 258.
               foreach (byte b in hash) { hashValue *= radix; hashValue += (BigInteger)b; }
               return hashValue.Equals(decrypted);
            }
            finally { if (sha != null) ((IDisposable)sha).Dispose(); }
         }

         /// <summary>
         /// Canonical text is the HVxL.zV3o prefix followed by the tree in tag form, so entry order
         /// and names both affect the hash.
         /// </summary>
         private string GetCanonicalText()
         {
            System.Text.StringBuilder text = new System.Text.StringBuilder(1024); text.Append(HVxL.zV3o); AppendNode(root, text); return text.ToString();
         }

         private void AppendNode(Node node, StringBuilder text)
         {
            // The signature entry is left out because it cannot sign itself.
            if (node.Name == HVxL.MVxn)
            {
               return;
            }

            // Values are written raw without escaping, so child "a" with value "b" appears as
            // <a>b</a>.
            text.Append('<').Append(node.Name).Append('>');
            if (node is ValueNode)
            {
               text.Append(((ValueNode)node).Value);
            }
            else
            {
               foreach (Node child in ((GroupNode)node).Children)
               {
                  AppendNode(child, text);
               }
            }

            text.Append("</").Append(node.Name).Append('>');
         }

         internal static LicenseData Parse(string key)
         {
            if (key == null) { return null; }

            // Splits on "|" not preceded by a backslash and reads alternate parts as name then
            // value.
            try { GroupNode root = new GroupNode(HVxL.jVxm); string[] parts; parts = Regex.Split(key, "(?<!\\\\)\\|");
               // Incrementing i inside the loop consumes the value part; an odd part count throws
               // IndexOutOfRange, which is caught so the method returns null. "a|x\|y|b|2" gives a
               // = "x|y" and b = "2".
               for (int i = 0; i < parts.Length; ++i) { string name = parts[i]; string value; value = parts[++i].Replace("\\|", "|").Replace("\\\\", "\\");
                  root.Children.Add(new ValueNode(name, value));
               }

               return new LicenseData(root); }
            catch (System.Exception) { return null; }
         }

         /// <summary>
         /// Base of the tree; the name is fixed at construction.
         /// </summary>
         internal abstract class Node
         {
            private string name;

            protected Node(
            string name)
            {
               Name = name; }

            public string Name
            {
               get { return name; }
               private set { name = value; }
            }
         }

         internal class ValueNode : Node
         {
            private string value;

            public ValueNode(string
               name, string value) : base(name)
            {
               Value = value;
            }

            public string Value
            {
               get { return value; }
               private set { this.value = value; }
            }
         }

         /// <summary>
         /// Children is a public, mutable list that Parse and the lookups read directly.
         /// </summary>
         internal class GroupNode : Node
         {
            public List<Node> Children;

            public GroupNode(string name) : base(name)
            {
               Children = new List<Node>();
            }
         }
      }
   }
}
