/*
 * Reply decoded from the third-party sign-in calls; fields default to false or empty.
 */
namespace Components.Share
{
	using GameBase.Http;

	public class TShareActivateResult
	{
		public bool bound = false;
		public string message = "";
		public string username = "";
		public string nickname = "";
		public string image = "";
	}
}
