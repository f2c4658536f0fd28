/*
 * Owns a native search handle, treating only -1 as invalid, and closes it through
 * SafeNativeMethods.FindClose when released.
 */
using Microsoft.Win32.SafeHandles;
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;

namespace FindFiles.Win32
{
    [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
    internal sealed class SafeFindHandle : SafeHandleMinusOneIsInvalid
    {
        public SafeFindHandle()
            : base(true)
        {
        }

        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        protected override bool ReleaseHandle()
        {
            return SafeNativeMethods.FindClose(base.handle);
        }
    }
}
