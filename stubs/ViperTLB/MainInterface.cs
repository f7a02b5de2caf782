// STAND-IN: not the legacy program. The legacy program's COM interface (ViperTLB), which imports
// RAM2/RAM3 panel files, is a host program that is not rebuilt here and there is no COM on this
// machine. This plain class only lets the archive's RAM2 import run: it leaves the description as
// it is and hands back a new account GUID, under which the archive stores the imported panel.
using System;

namespace ViperTLB
{
    /// <summary>
    /// The legacy program's main interface, as the archive calls it.
    /// </summary>
    public interface _IMainInterface
    {
        void ImportRAMII(string sFileName, int iPanelType, string sPifFileName, string sPifDefinition,
                         ref string sDescription, ref string sAccountIds);
    }

    /// <summary>
    /// Stand-in for the legacy program's main object.
    /// </summary>
    public class MainInterface : _IMainInterface
    {
        public void ImportRAMII(string sFileName, int iPanelType, string sPifFileName, string sPifDefinition,
                                ref string sDescription, ref string sAccountIds)
        {
            sAccountIds = Guid.NewGuid().ToString();
        }
    }
}
