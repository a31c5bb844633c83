using System;
using System.Runtime.InteropServices;

public partial class PlatformAndroid
{
    /// <summary>
    /// The device as GetDeviceInfo reports it, read from the engine; a headless player has no GPU.
    /// </summary>
    private class SystemInfo
    {
        public string BrandName = UnityEngine.SystemInfo.deviceName;
        public string DeviceModelName = UnityEngine.SystemInfo.deviceModel;
        public string DeviceGpusName = "";
        public string DeviceVersion = "";
        public int GPUMemorySize;
        public int CpuCores = UnityEngine.SystemInfo.processorCount;
        public string CpuType = RuntimeInformation.ProcessArchitecture.ToString();
        public int Memory = UnityEngine.SystemInfo.systemMemorySize;
        public string Name = UnityEngine.SystemInfo.operatingSystem;
        public string Version = Environment.OSVersion.Version.ToString();
    }
}
