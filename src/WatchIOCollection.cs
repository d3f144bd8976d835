/*
 * Holds Watch_BIO items in an ordered, index-addressable list.
 */
using System.Xml.XPath;
using VMClass;

namespace CPSim
{    
    public class WatchIOCollection : System.Collections.ObjectModel.Collection<Watch_BIO>
    {
        public WatchIOCollection()
        {
        }
    }
}
