/* Stand-in for Mono.Android's Android.Content.PM.ConfigChanges (the real flag values). */
using System;

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x0080,
        ScreenSize = 0x0400,
    }
}
