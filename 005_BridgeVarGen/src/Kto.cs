/*
 * Declares an internal enum Kto of three values, LPL, BM and LPR, numbered 0 to 2.
 */
using System.Windows.Threading;

namespace BridgeVarGen
{
    internal enum Kto
    {
        LPL, BM, LPR
    }

}
