// Stand-in for the free memory plug-in's Java class: this machine's figures from /proc/meminfo, -1 when unknown.
using System;
using System.IO;

namespace com.brinoza.tools
{
    public class GetFreeMemory
    {
        public static int getFreeMemoryBytes() { return Read("MemAvailable:"); }
        public static int getTotalMemoryBytes() { return Read("MemTotal:"); }

        private static int Read(string _key)
        {
            if (!File.Exists("/proc/meminfo"))
                return -1;
            foreach (string line in File.ReadAllLines("/proc/meminfo"))
            {
                if (line.StartsWith(_key))
                    return (int)Math.Min(long.Parse(line.Substring(_key.Length).Trim().Split(' ')[0]) * 1024, int.MaxValue);
            }
            return -1;
        }
    }
}
