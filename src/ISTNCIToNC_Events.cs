using System;
using System.Runtime.InteropServices;

namespace BelvoLio
{
    /// <summary>
    /// COM events (source) interface of STNCIToNC; no event is raised yet, so it has no members.
    /// </summary>
    [ComVisible(true)]
    [Guid("5C2E8B47-91D3-4F6A-B0E2-7A4D3C9F1E68")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISTNCIToNC_Events
    {
    }
}
