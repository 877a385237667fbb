/*
 * Opens a Windows network connection to a UNC path with the given credentials, through NetUseAdd
 * at level 2. The computer variant targets the host's IPC$ share. The structure and the password
 * are copied into unmanaged memory for the call and freed after it returns.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Galrovel.Common
{
    public class ShareUtil
    {
        /// <summary>
        /// Layout mirrors the Win32 USE_INFO_2 structure field by field. The order must not change,
        /// because the structure is marshaled sequentially.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct _USE_INFO_2
        {
            public string ui2_local;
            public string ui2_remote;
            /// <summary>
            /// Kept as a pointer so the password sits in unmanaged memory that is released right
            /// after the call.
            /// </summary>
            public IntPtr ui2_password;
            public uint ui2_status;
            public uint ui2_asg_type;
            public uint ui2_refcount;
            public uint ui2_usecount;
            public string ui2_username;
            public string ui2_domainname;
        }

        [DllImport("netapi32", SetLastError = true), SuppressUnmanagedCodeSecurity]
        private static extern int NetUseAdd(string UncServerName, int Level, IntPtr Buf,
            ref int ParmError);

        public static bool ConnectToComputer(string computerName, string user, string password, string domain)
        {
            // For example, computer "srv" becomes \\srv\IPC$.
            return ConnectToSharedPath(@"\\" + computerName + @"\IPC$", user, password, domain);
        }

        public static bool ConnectToSharedPath(string sharedPath, string user, string password, string domain)
        {
            try
            {
                int result = 0;
                int paramErrorIndex = 0;

                _USE_INFO_2 useInfo = new _USE_INFO_2();
                useInfo.ui2_local = null;
                useInfo.ui2_asg_type = 0xFFFFFFFF; //USE_WILDCARD
                useInfo.ui2_remote = sharedPath;
                useInfo.ui2_password = Marshal.StringToHGlobalAuto(password);
                useInfo.ui2_username = user;
                useInfo.ui2_domainname = domain;

                IntPtr hUseInfo = Marshal.AllocHGlobal(Marshal.SizeOf(useInfo));
                Marshal.StructureToPtr(useInfo, hUseInfo, false);

                result = NetUseAdd(null, 2, hUseInfo, ref paramErrorIndex);
                Marshal.FreeHGlobal(useInfo.ui2_password);
                Marshal.FreeHGlobal(hUseInfo);

                // Any nonzero code from NetUseAdd, or any exception during marshaling, gives false
                // with no further detail.
                return result == 0;
            }
            catch
            {
                return false;
            }
        }
    }
}
