/*
 * Checks streamed data against an expected MD5 checksum in hex. Create returns null for a null or
 * empty checksum, so callers must check for null. Otherwise they pass the data in order through
 * CalculateBlock and then call CalculateFinal once. CalculateFinal completes the hash, compares it
 * with the checksum and sets IsFinish. IsEqual throws until CalculateFinal has run.
 */
namespace Components.Update {
    using System;
    using System.Security.Cryptography;
    using System.Text;

    public class MD5Verifier
    {
        private string checksum;
        private bool isFinish;
        private MD5 md5;
        private bool verifierResult;

        public void CalculateBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            // A null output buffer means the bytes are only added to the hash, not copied
            // anywhere.
            md5.TransformBlock(inputBuffer, inputOffset, inputCount, null, 0);
        }

        public void CalculateFinal(byte[] inputBuffer = null, int inputOffset = 0, int inputCount = 0)
        {
            if (inputBuffer == null)
            {
                // When all data came through CalculateBlock, an empty final block is still needed
                // to close the hash.
                byte[] buffer = new byte[0];
                md5.TransformFinalBlock(buffer, 0, 0);
            }
            else
            {
                md5.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
            }
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < md5.Hash.Length; i++)
            {
                // Each byte becomes two lowercase hex digits; the comparison below ignores case,
                // so an uppercase checksum also matches.
                builder.AppendFormat("{0:x2}", md5.Hash[i]);
            }
            verifierResult = string.Compare(builder.ToString(), checksum, true) == 0;
            isFinish = true;
        }

        public static MD5Verifier Create(string checksum)
        {
            if (!string.IsNullOrEmpty(checksum))
            {
                return new MD5Verifier(checksum);
            }
            return null;
        }

        /// <summary>
        /// Protected, so outside code gets instances only through Create, which rejects empty
        /// checksums.
        /// </summary>
        protected MD5Verifier(string checksum)
        {
            this.checksum = checksum;
            md5 = MD5.Create();
        }

        public bool IsEqual
        {
            get
            {
                if (!isFinish)
                {
                    throw new Exception("Wasn't finished!");
                }
                return verifierResult;
            }
        }

        public bool IsFinish
        {
            get
            {
                return isFinish;
            }
        }
    }
}
