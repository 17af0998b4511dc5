/*
 * A ComponentModel License holding a key string and a settable Validated flag; after Dispose
 * clears the key, both LicenseKey and ToString return null.
 */
namespace zxGs
{
   using System.ComponentModel;

   internal sealed class KeyLicense : License
   {
      internal KeyLicense(string key)
      {
         this.key = key;
      }

      public override void Dispose()
      {
         key = null;
      }

      public override string LicenseKey
      {
         get
         { return key; }
      }

      private string key;

      private bool validated;

      internal bool Validated
      {
         get { return validated; }
         set { validated = value; }
      }

      public override string ToString()
      {
         return key;
      }
   }
}
