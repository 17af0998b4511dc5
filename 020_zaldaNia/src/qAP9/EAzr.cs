/*
 * Implements sjx5 by ignoring both arguments and returning the shared Eqfc.sqfd list.
 */
using System.Collections;
using System.Collections.Generic;

namespace qAP9 {
    internal class EAzr : FAQJ {
        public virtual IList<object> sjx5(IList<object> items, pAQC[] options) {
            return Eqfc.sqfd;
        }
    }
}
