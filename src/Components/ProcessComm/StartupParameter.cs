/*
 * Builds and parses a command-line pair: the "-sp" flag followed by an AES-encrypted query string.
 * BuildString encrypts the username and password with a key hashed from a drive-derived value plus
 * a random hex salt, and emits "salt-base64". ParseString finds the flag, splits off the salt,
 * decrypts, and reads username, password, target and game from the '&'-separated pairs. Decryption
 * needs the same drive-derived value on the reading side. GetHyperlink turns the parsed target
 * into a hyperlink object.
 */
using System;
using Nornerio.Bamboo.Hyperlink;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Linq;

namespace Components.ProcessComm
{
	public struct StartupParameter
	{
		const string sp_head = "-sp";
		const char salt_spliter = '-';
		public string username;
		public string password;
		public string target;
		public string game;

		public bool HasUserInfo()
		{
			// Both username and password must be non-empty. A struct returned from a failed parse
			// has them null, so this is false.
			return !string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password);
		}

		public static string[] GetRawStartupParameter()
		{
			return Environment.GetCommandLineArgs();
		}

		public static StartupParameter ParseString(string[] rawStr)
		{
			var sp = new StartupParameter();

			if (rawStr.IsNullOrEmpty())
			{
				return sp;
			}

			// Only the first "-sp" is used, and its value is the next argument. With no flag, or
			// an empty value, the default struct with null fields is returned.
			var index = Array.FindIndex(rawStr, s => s == sp_head);
			if (index < 0)
			{
				return sp;
			}

			var rawData = rawStr.SafeGetWithDefault(index + 1, string.Empty);
			if (string.IsNullOrEmpty(rawData))
			{
				return sp;
			}

			try
			{
				// Bad base64 and failed decryption both end up here, so a malformed value yields
				// the empty struct rather than an exception.
				rawData = DecryptSp(rawData);
			}
			catch (Exception ex)
			{
				global::DebugWrapper.LogErrorFormat("Decrypt Sp Error:{0}\n{1}", ex.Message, ex.StackTrace);
				return sp;
			}

			var paramPairs = rawData.Split('&');
			foreach (var v in paramPairs)
			{
				// Splitting with a count of 2 keeps any further '=' in the value, so
				// "password=a=b" gives "a=b". Pairs without '=' and unknown keys such as "from"
				// are ignored.
				var key_val = v.Split(new[] { '=' }, 2);
				if (key_val.Length < 2)
				{
					continue;
				}

				switch (key_val[0])
				{
				case "username":
					sp.username = key_val[1];
					break;
				case "password":
					sp.password = key_val[1];
					break;
				case "target":
					sp.target = key_val[1];
					break;
				case "game":
					sp.game = key_val[1];
					break;
				default:
					break;
				}
			}

			return sp;
		}

		public IHyperlink GetHyperlink()
		{
			var t = target;
			// Only "server_list" produces a hyperlink. Any other target, including null, gives
			// null.
			switch (t)
			{
			case "server_list":
				return new Components.HyperlinkOpeners.ServerListHyperlink
				{
					GameType = Common.GameSigns.ParseServerGameType(game)
				};
			}

			return null;
		}

		public static string BuildString(StartupParameter p)
		{
			// The result is a single string holding the flag, a space and the payload, shaped for
			// use as a process argument string.
			var rawStr = string.Format("from={2}&username={0}&password={1}", p.username, p.password, "3dhjd");
			return string.Format("{0} {1}", sp_head, EncryptSp(rawStr));
		}

		static byte[] EncryptStringToBytes_Aes(Aes aesAlg, string plainText)
		{
			// Check arguments.
			if (plainText == null || plainText.Length <= 0)
				throw new ArgumentNullException("plainText");

			byte[] encrypted;
			ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

			// Create the streams used for encryption.
			using (MemoryStream msEncrypt = new MemoryStream())
			{
				using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
				{
					using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
					{
						//Write all data to the stream.
						swEncrypt.Write(plainText);
					}
					// The array is read only after the writer is disposed, because disposing it
					// closes the CryptoStream, which writes the final padded block.
					encrypted = msEncrypt.ToArray();
				}
			}

			// Return the encrypted bytes from the memory stream.
			return encrypted;
		}

		static string DecryptStringFromBytes_Aes(Aes aesAlg, byte[] cipherText)
		{
			// Check arguments.
			if (cipherText == null || cipherText.Length == 0)
				throw new ArgumentNullException("cipherText");

			// Declare the string used to hold
			// the decrypted text.
			string plainText = null;

			// Create a decrytor to perform the stream transform.
			ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

			// Create the streams used for decryption.
			using (MemoryStream msDecrypt = new MemoryStream(cipherText))
			{
				using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
				{
					using (StreamReader srDecrypt = new StreamReader(csDecrypt))
					{
						// Read the decrypted bytes from the decrypting stream
						// and place them in a string.
						plainText = srDecrypt.ReadToEnd();
					}
				}
			}

			return plainText;
		}

		static string EncryptSp(string sp)
		{
			var key = GenerateKey();
			var salt = GenerateSalt();
			using (var myAes = CreateAes(key + salt))
			{
				byte[] encrypted = EncryptStringToBytes_Aes(myAes, sp);
				return string.Format("{0}{1}{2}", salt, salt_spliter, Convert.ToBase64String(encrypted));
			}
		}

		static string DecryptSp(string sp)
		{
			// The salt is hex digits and base64 never contains '-', so the first '-' always
			// separates salt from ciphertext. With no '-', the salt is empty and the whole string
			// is treated as base64.
			var spliter_index = sp.IndexOf(salt_spliter);
			var key = GenerateKey();

			var salt = string.Empty;
			if (spliter_index > -1)
			{
				salt = sp.Substring(0, spliter_index);
				sp = sp.Substring(spliter_index + 1);
			}

			using (var myAes = CreateAes(key + salt))
			{
				return DecryptStringFromBytes_Aes(myAes, Convert.FromBase64String(sp));
			}
		}

		internal static Aes CreateAes(string key)
		{
			var bits = 256;
			// SHA-256 yields exactly 32 bytes, so Take keeps all of them as the 256-bit key.
			var saltKey = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(key)).Take(bits / 8).ToArray();
			var aes = Aes.Create();
			aes.Mode = CipherMode.ECB;
			aes.Padding = PaddingMode.PKCS7;
			aes.KeySize = bits;
			// Key is assigned after KeySize because setting KeySize discards any key already set.
			aes.Key = saltKey;
			aes.IV = new byte[16];
			return aes;
		}

		static string GenerateKey()
		{
			// Formatted as at least eight uppercase hex digits, it forms the fixed part of the key
			// string.
			return GameBase.DecryptSharePassword.getDiskSerialNumber("C:\\").ToString("X8");
		}

		static string GenerateSalt()
		{
			// Gives at least eight hex digits. For example, 10000 becomes "00002710", and it
			// contains no '-', which DecryptSp depends on.
			return new System.Random().Next(10000, int.MaxValue).ToString("X8");
		}
	}
}
