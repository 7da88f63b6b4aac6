/*
 * Holds an int F starting at 0 and a double list C starting null.
 */
using System.Collections.Generic;

namespace IxneNo.Core
{
    public class GrowFormula
    {
        public int F = 0;
        public List<double> C = null;
    }
}
