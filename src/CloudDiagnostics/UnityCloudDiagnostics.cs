using UnityEngine;
using Unity.Cloud.UserReporting.Client;
using Unity.Cloud.UserReporting.Plugin;

namespace CloudDiagnostics
{
	public class UnityCloudDiagnostics : MonoBehaviour
	{
		private UnityUserReportingUpdater _updater;
		
		/// <summary>
		/// Initialize the SDK
		/// </summary>
		public static void Initialize()
		{
			if (FindObjectOfType(typeof(UnityCloudDiagnostics)) != null)
				return;
			
			var gameObj = new GameObject("UnityCloudDiagnostics");
			gameObj.transform.localPosition = Vector3.zero;
			// A zero scale keeps the holder object inert in the scene.
			gameObj.transform.localScale = Vector3.zero;
			gameObj.AddComponent<UnityCloudDiagnostics>();
			DontDestroyOnLoad(gameObj);
		}
		
		private void Start()
		{
			// Initialize and configure the User Reporting client.
			_updater = new UnityUserReportingUpdater();
			UnityUserReporting.Configure(new UserReportingClientConfiguration());
		}
		
		private void Update()
		{
			// Update the User Reporting client with events received on the main thread.
			_updater.Reset();
			// The updater is reset and rerun every frame to process client events on the main
			// thread.
			StartCoroutine(_updater);
		}
	}
}
