/*
 * Connection identifier strings; as C# constants their values are copied into callers at compile
 * time, so changing one means rebuilding those callers.
 */
using UnityEngine;
using System;

namespace BlueprintReality.MixCast
{
    public static class ThriftIds
    {
        public static class Connections
        {
            public const String ClientToSdk = "SERVICE_SDK";
            public const String SdkToClient = "SDK_SERVICE";
            public const String SdkToSharedTextures = "SHAREDTEXTURECOMMUNICATION";
        }
    }
}
