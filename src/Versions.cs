/*
 * Build version constants. Version formats major.minor.micro, here "0.0.0". FullVersion appends
 * the build number, giving "0.0.0.3894".
 */
using UnityEngine;

public static class Versions
{
    public const int major = 0;
    public const int minor = 0;
    public const int micro = 0;

    public const int build = 3894;

    public static string Version
    {
        get { return string.Format("{0}.{1}.{2}", major, minor, micro); }
    }

    public static string FullVersion
    {
        get { return string.Format("{0}.{1}.{2}.{3}", major, minor, micro, build);  }
    }
}
