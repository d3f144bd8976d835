/*
 * Stores one line of text together with a list of uint addresses and a list of inner line strings.
 * Only the text can be replaced; callers fill both lists in place through the read-only
 * properties.
 */
using System.Collections.Generic;

namespace CPSim.Class
{
    public class LineDebugInfo
    {
        private List<uint> addresses;
        private string line;
        private List<string> innerLines = new List<string>();


        public List<uint> Addresses
        {
            get { return addresses; }
        }

        public string LineText
        {
            get { return line; }
            set { line = value; }
        }


        public List<string> InnerLines
        {
            get { return innerLines; }
        }

        public LineDebugInfo()
        {
            this.addresses = new List<uint>();
            this.line = string.Empty;
        }
    }
}
