using System.Collections;

namespace GameBase.RestHttp {
	/// <summary>
	/// The sign-in (SSO) client. Stand-in for the SSO service: no sign-in server is reached here,
	/// so Authenticate gives no token, IsAuthenticate stays false and no once-password is issued;
	/// callers take their "not signed in" paths.
	/// </summary>
	public class VerifyUser {
		static VerifyUser _instance;

		public static VerifyUser Instance {
			get {
				if (_instance == null)
					_instance = new VerifyUser();
				return _instance;
			}
		}

		public IEnumerator Authenticate(string url, string username, string password) {
			TextLog.writeLine(TLogType.ltLog, "sso authenticate (no sign-in service): " + username);
			yield break;
		}

		public bool IsAuthenticate(string username, string password) {
			return false;
		}

		public string GetToken(string username) {
			return null;
		}

		/// <summary>
		/// Yields the once-password as its last value, or null when none is issued.
		/// </summary>
		public IEnumerator QueryOncePassword(string url, string username, string password) {
			yield return null;
		}
	}
}
