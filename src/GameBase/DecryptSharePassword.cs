/*
 * Decrypts a hex-encoded share password with a key tied to the local machine. decryptPassword
 * builds a key string from the C: volume serial number, and resolveHexPassword turns the hex text
 * into cipher bytes. translateKey then scrambles the key bytes in place, and decryptBytes expands
 * them into 16-bit seeds that evolve with each cipher byte. Because the key comes from the disk
 * serial, the result depends on the machine the code runs on.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace GameBase
{
    /// <summary>
    /// 分享者密钥加解密
    /// </summary>
    public class DecryptSharePassword
    {
        /// <summary>
        /// Multiplier and increment for the per-byte seed update in decryptBytes; the product is
        /// cut to its low 16 bits there.
        /// </summary>
        public const int IV1 = 6447407;
        public const int IV2 = 5850529;
        [DllImport("kernel32.dll", EntryPoint = "GetVolumeInformation", CharSet = CharSet.Auto)]
        private static extern bool GetVolumeInformation (
            string rootPathName,
            StringBuilder volumeName,
            uint volumeNameSize,
            out uint serialNumber,
            out uint serialNumberLength,
            out uint fileSystemFlags,
            StringBuilder fileSystemName,
            uint nFileSystemNameSize);
        /// <summary>
        /// 获取硬盘序列号
        /// </summary>
        /// <param name="disk"></param>
        /// <returns></returns>
        public static uint getDiskSerialNumber(string disk)
        {
            uint serialNum;
            uint serialNumLength;
            uint flag;
            StringBuilder volumeName = new StringBuilder(256);
            StringBuilder fileSystemName = new StringBuilder(256);

            // Only the serial number output is used; the volume and file-system names are filled
            // in but discarded.
            GetVolumeInformation(disk, volumeName, (uint)volumeName.Capacity - 1,
                                 out serialNum,
                                 out serialNumLength,
                                 out flag,
                                 fileSystemName,
                                 (uint)fileSystemName.Capacity - 1);
            return serialNum;
        }
        /// <summary>
        /// 将16进制密码转换换2进制获取
        /// </summary>
        /// <param name="hexBytes"></param>
        /// <returns></returns>
        public static byte[] resolveHexPassword(byte[] hexBytes)
        {
            // Each output byte comes from two input characters, so an odd trailing character is
            // dropped; a non-hex character makes Convert.ToInt32 throw FormatException.
            int len = (int)hexBytes.Length/2;
            byte[] resBytes = new byte[len];
            for(int i=0;i<len;i++)
            {
                char highChar = Convert.ToChar(hexBytes[i*2]);
                char lowChar = Convert.ToChar(hexBytes[i*2+1]);
                // The high digit is shifted left four bits and OR'd with the low digit; for
                // example '4' and 'F' give 4<<4 | 15 = 79.
                int nValue = (Convert.ToInt32(highChar.ToString(), 16) << 4) | Convert.ToInt32(lowChar.ToString(), 16);
                
                resBytes[i] = Convert.ToByte(nValue);
            }
            return resBytes;
        }
        /// <summary>
        /// 键值转换
        /// </summary>
        /// <param name="keyBytes"></param>
        /// <returns></returns>
        public static byte[] translateKey(byte[] keyBytes)
        {
            // Runs four passes over the key. Each step pairs position ni with the position picked
            // by its current value mod the length, and rewrites both from the other's old value.
            // The array passed in is changed in place and the same array is returned.
            int nMarkLen = keyBytes.Length * 4;
            for(int i=0;i<nMarkLen;i++)
            {
                int ni = i%keyBytes.Length;
                int nRes = keyBytes[ni]%keyBytes.Length;
                int nTemp = keyBytes[ni];
                // The XOR and add results are non-negative, so % 256 keeps each byte in 0..255.
                // When ni equals nRes, the next assignment overwrites this one.
                keyBytes[ni] = (byte)(((int)(keyBytes[nRes] ^ 75217) + 45833)%256);
                keyBytes[nRes] = (byte)(((int)(nTemp ^ 58937) + 89821)%256);
            }
            return keyBytes;
        }
        /// <summary>
        /// 解密字节流
        /// </summary>
        /// <param name="encryptionBytes"></param>
        /// <param name="keyBytes"></param>
        /// <returns></returns>
        public static byte[] decryptBytes(byte[] encryptionBytes, byte[] keyBytes)
        {
            if(encryptionBytes == null || encryptionBytes.Length < 1)
                return null;
            if(keyBytes == null || keyBytes.Length < 1)
                return null;
            byte[] keyTranslateBytes = translateKey(keyBytes);
            // Consecutive key bytes form big-endian 16-bit seeds, so a 10-byte key gives 5 seeds
            // and an odd last byte is ignored.
            int seedLen = (int)(keyTranslateBytes.Length/2);
            ushort[] seedBytes = new ushort[seedLen];
            for(int i=0;i<seedLen;i++)
            {
                int nConvert = keyTranslateBytes[i*2]*256 + keyTranslateBytes[i*2+1];
                seedBytes[i] = Convert.ToUInt16(nConvert);
            }
            byte[] resByte = new byte[encryptionBytes.Length];
            for(int i=0;i<(int)encryptionBytes.Length; i++)
            {
                // Seeds are used starting at index 1 and wrap around; with 4 seeds, bytes 0, 1, 2
                // and 3 use seeds 1, 2, 3 and 0.
                int seedIdx = (i+1)%seedLen;
                int nConvert = (int)encryptionBytes[i];
                // Only the seed's high byte is XORed, so the value stays within 0..255 for
                // Convert.ToByte.
                nConvert = nConvert^(seedBytes[seedIdx]>>8);
                resByte[i] = Convert.ToByte(nConvert);
                // 变换种子
                if(seedIdx+1<seedBytes.Length)
                {
                    // The next seed is the cipher byte, not the decrypted one, plus the current
                    // seed, times IV1 plus IV2, keeping the low 16 bits. The last seed is never
                    // replaced, so with 4 seeds byte 2 (seed 3) updates nothing and byte 3 (seed
                    // 0) refreshes seed 1.
                    nConvert = encryptionBytes[i];
                    nConvert = nConvert + (int)seedBytes[seedIdx];
                    nConvert = nConvert*IV1 + IV2;
                    seedBytes[seedIdx+1] = (ushort)nConvert;
                }
            }
            return resByte;
        }
        /// <summary>
        /// 解密密码
        /// </summary>
        /// <param name="encryptionPassword"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string decryptPassword(string encryptionPassword, Encoding encoding)
        {
            if(!String.IsNullOrEmpty(encryptionPassword))
            {
                // The key text is the C: volume serial as eight uppercase hex digits plus its
                // length, so 1A2B3C4D becomes 1A2B3C4D8. That is nine characters, so a space pads
                // it to ten, which gives five seeds in decryptBytes under a single-byte encoding.
                string diskID = getDiskSerialNumber("C:\\").ToString("X8");
                diskID = diskID + diskID.Length;
                if(diskID.Length%2 != 0)
                {
                    diskID = diskID + " ";
                }
                byte[] encryptionBytes = resolveHexPassword(encoding.GetBytes(encryptionPassword));
                byte[] keyBytes = encoding.GetBytes(diskID);
                byte[] resBytes = decryptBytes(encryptionBytes, keyBytes);
                // The same encoding turns the hex text into bytes and the decrypted bytes back
                // into a string. A null or empty input returns an empty string without reading the
                // disk.
                return encoding.GetString(resBytes);
            }
            return "";
        }
    }
}
