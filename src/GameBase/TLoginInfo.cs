/*
 * Login credentials: a lowercased user name and a lowercase MD5 hex digest of the password. When
 * built from plain text, the lowercased raw password is kept as well.
 */
using System;

using GameBase.EngineImport;

namespace GameBase
{
    public struct TLoginInfo
    {
        public string userName { get; private set; }
        private string _passwordMd5;
        private string _passwordRaw;

        public bool IsSameUser(string username)
        {
            return string.Equals(userName, username, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Name and password are lowercased, so both compare case-insensitively; the digest is
        /// computed from the lowercased password.
        /// </summary>
        public static TLoginInfo BuildWithPwd(string userName, string password)
        {
            return new TLoginInfo() { 
            	userName = userName?.ToLower(),
            	_passwordRaw = password?.ToLower(),
            	_passwordMd5 = CalPasswordMD5(password)
            };
        }

        /// <summary>
        /// The raw password stays null, so PasswordRaw returns null for this form.
        /// </summary>
        public static TLoginInfo BuildWithPwdMD5(string userName, string passwordMd5)
        {
            return new TLoginInfo() { 
            	userName = userName?.ToLower(),
            	_passwordRaw = null,
            	_passwordMd5 = passwordMd5?.ToLower()
            };
        }

        public static string CalPasswordMD5(string password)
        {
            // A null password gives a null digest.
            if(password != null)
                return MD5.getMD5StdHex32Str(password.ToLower()).ToLower();
            return null;
        }

        public static bool NeedSaveRawPassword
        {
            get
            {
                return Components.FeatureConfig.IsWindows && !Components.FeatureConfig.IsInEditor;
            }
        }
        
        public string PasswordRaw
        {
            get
            {
                // Only logs an error where the raw password is not meant to be kept; the value is
                // still returned.
                if (!NeedSaveRawPassword)
                    DebugWrapper.LogError("TLoginInfo not save password");
                return _passwordRaw;
            }
        }

        public string PasswordMD5
        {
            get
            {
                return _passwordMd5;
            }
        }
    }
}
