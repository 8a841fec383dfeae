// Stand-in for Fungus's StringSubstituter: a reusable StringBuilder and a substitution pass; no substitution handlers exist here, so the pass changes nothing.
using System.Text;

namespace Fungus
{
    public class StringSubstituter
    {
        private readonly StringBuilder stringBuilder = new StringBuilder(1024);
        private readonly int recursionDepth;

        public StringSubstituter(int recursionDepth = 5)
        {
            this.recursionDepth = recursionDepth;
        }

        public StringBuilder _StringBuilder
        {
            get { return stringBuilder; }
        }

        // Returns true when something was replaced. Scene flowcharts' Fungus variables would substitute
        // here; the stand-in has none, so the text is left as it is.
        public bool SubstituteStrings(StringBuilder input)
        {
            return false;
        }
    }
}
