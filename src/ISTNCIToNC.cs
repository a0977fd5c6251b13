/*
 * COM-visible interface with a fixed GUID and one dispatch member. That member takes the file
 * names, version and mode options, plus three time values passed by ref.
 */
using System;
using System.Runtime.InteropServices;

namespace BelvoLio
{
    [ComVisible(true)]
    [Guid("0BA1D0A9-CFA3-433E-8A36-998328E80E5F")]
    public interface ISTNCIToNC
    {
        [DispId(1)]
        int PostNCIFileST3(String NCIFileName, String CFGFileName, ref Double TravelTime, ref Double PierceTime, ref Double CutTime, int PostVersion, Boolean SlientMode, bool DonotDisplayInternalPrompt);
    }
}
