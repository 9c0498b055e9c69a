using System;
using System.Collections;
using System.IO;
using DALRARA.SwitchBlade.Mobile;
using DALRARA.SwitchBlade.Util.Promise;
using GooglePlay.Licensing;
using UnityEngine;

namespace DALRARA.SwitchBlade.OBBDownloader
{
	public class GooglePlayOBBDownloadService : MonoBehaviour
	{
		private IGooglePlayApiKeySource keySource;

		public void Init(IGooglePlayApiKeySource keySource)
		{
			this.keySource = keySource;
		}

		public IPromise EstablishOBB()
		{
			var deferred = new Deferred();
			if (Application.platform != RuntimePlatform.Android)
			{
				deferred.Resolve();
				return deferred;
			}

			string mainPath = ExpansionFiles.MainFilePath();
			if (File.Exists(mainPath))
			{
				deferred.Resolve();
				return deferred;
			}

			if (keySource == null || string.IsNullOrEmpty(keySource.GoogleApiKey))
			{
				deferred.Reject(new Exception("No Google Play key to check the licence with"));
				return deferred;
			}

			new LicenseChecker().CheckAccess(keySource.GoogleApiKey, response =>
			{
				if (response != LicenseResponse.Licensed)
				{
					deferred.Reject(new Exception("Google Play licensing refused the expansion download: " + response));
					return;
				}
				StartCoroutine(WaitForExpansionFile(mainPath, deferred));
			});
			return deferred;
		}

		private IEnumerator WaitForExpansionFile(string mainPath, Deferred deferred)
		{
			while (!File.Exists(mainPath))
			{
				yield return null;
			}
			deferred.Resolve();
		}
	}
}
