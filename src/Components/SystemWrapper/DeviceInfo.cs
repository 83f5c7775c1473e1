/*
 * Static read-only facade over Unity's Application and SystemInfo values. Each property reads its
 * source on every access with nothing cached, and enum values are returned as their names via
 * ToString.
 */
using System;
using UnityEngine;

namespace Components.SystemWrapper
{
    public class DeviceInfo
    {
        //平台
        public static string Platform
        {
            get
            {
                // The RuntimePlatform name, such as Android or IPhonePlayer.
                return Application.platform.ToString();
            }

        }

        //设备类型 
        public static string DeviceModel
        {
            get
            {
                // Unity's model string, such as a phone model name on mobile.
                return SystemInfo.deviceModel;
            }

        }

        //操作系统 
        public static string OperatingSystem
        {
            get
            {
                // Free-form OS description including its version; the format varies by platform.
                return SystemInfo.operatingSystem;
            }

        }

        //网络类型 
        public static string NetworkType
        {
            get
            {
                // One of NotReachable, ReachableViaCarrierDataNetwork or
                // ReachableViaLocalAreaNetwork. It tells the network route, not whether a server
                // answers.
                return Application.internetReachability.ToString();
            }

        }

        //厂家 
        // 返回和DeviceModel一样的值
        public static string Manufacturer
        {
            get
            {
                return DeviceModel;
            }

        }

        //CPU类型 
        public static string CpuModel
        {
            get
            {
                return SystemInfo.processorType;
            }

        }

        //CPU个数 
        public static int CpuCount
        {
            get
            {
                return SystemInfo.processorCount;
            }

        }

        //CPU速度 
        public static int CpuSpeed
        {
            get
            {
                // Frequency in MHz as Unity reports it.
                return SystemInfo.processorFrequency;            
            }

        }

        //显卡名称 
        public static string GraphicDeviceName
        {
            get
            {
                return SystemInfo.graphicsDeviceName;
            }

        }

        //显卡版本 
        public static string GraphicDeviceVersion
        {
            get
            {
                return SystemInfo.graphicsDeviceVersion;
            }

        }

        //显存 
        public static int GraphicMemorySize
        {
            get
            {
                // Video memory in megabytes.
                return SystemInfo.graphicsMemorySize;
            }

        }

        //显卡Shader等级
        public static int GraphicShaderLevel
        {
            get
            {
                // Shader level as an integer, such as 45 for shader model 4.5.
                return SystemInfo.graphicsShaderLevel;
            }

        }

        //最大支援texture大小
        public static int MaxTextureSize
        {
            get
            {
                // Largest texture dimension in pixels that the GPU accepts, such as 8192.
                return SystemInfo.maxTextureSize;
            }

        }

        //是否支援Instancing技術
        public static bool SupportInstancing
        {
            get 
            {
                return SystemInfo.supportsInstancing;
            }

        }

        //图像API种类
        public static string GraphicDeviceType
        {
            get
            {
                // The GraphicsDeviceType name, such as OpenGLES3, Vulkan or Metal.
                return SystemInfo.graphicsDeviceType.ToString();
            }

        }

        //系统内存
        public static int SystemMemorySize
        {
            get
            {                
                // System RAM in megabytes.
                return SystemInfo.systemMemorySize;
            }

        }
    }
}
