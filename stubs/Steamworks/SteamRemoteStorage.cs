// Stand-in for the Steamworks.NET SteamRemoteStorage API: no Steam client runs here; files are kept in memory.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamRemoteStorage
    {
        static readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        static ulong lastCall;

        public static bool FileExists(string pchFile)
        {
            return files.ContainsKey(pchFile);
        }

        public static bool FileDelete(string pchFile)
        {
            return files.Remove(pchFile);
        }

        public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
        {
            if (cubData < 0 || cubData > pvData.Length)
            {
                return false;
            }
            byte[] copy = new byte[cubData];
            Array.Copy(pvData, copy, cubData);
            files[pchFile] = copy;
            return true;
        }

        /// <summary>
        /// Writes at once; returns the handle of the call, as Steam would for the pending write.
        /// </summary>
        public static ulong FileWriteAsync(string pchFile, byte[] pvData, uint cubData)
        {
            FileWrite(pchFile, pvData, (int)cubData);
            return ++lastCall;
        }

        public static int GetFileSize(string pchFile)
        {
            byte[] data;
            return files.TryGetValue(pchFile, out data) ? data.Length : 0;
        }

        public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
        {
            byte[] data;
            if (!files.TryGetValue(pchFile, out data))
            {
                return 0;
            }
            int count = Math.Min(Math.Min(cubDataToRead, data.Length), pvData.Length);
            Array.Copy(data, pvData, count);
            return count;
        }
    }
}
