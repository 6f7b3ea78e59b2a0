// Shim (stands in for the newer zxcvbn API the app was written against): the code calls
// Zxcvbn.Core.EvaluatePassword(password, words).Score; the served zxcvbn-core 1.1.17 offers the same
// estimate as Zxcvbn.Zxcvbn.MatchPassword(password, words).Score, to which this hands the call on.
using System.Collections.Generic;

namespace Zxcvbn
{
    public static class Core
    {
        public static Result EvaluatePassword(string password, IEnumerable<string> userInputs = null)
        {
            return Zxcvbn.MatchPassword(password, userInputs);
        }
    }
}
