// Stand-in for the Unity engine: SystemInfo, facts about the device, set by the host.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static bool supportsVibration = true;
        public static string deviceModel = Environment.MachineName;
        // Like Unity on a desktop: a hash of the machine's identity.
        public static string deviceUniqueIdentifier = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }
}
