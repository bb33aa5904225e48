using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;
using UnityEngine.Networking;

namespace Bratara
{
	/// <summary>
	/// 로컬 에셋 번들 매니저
	/// </summary>
	public sealed class H5LocalBundleManager : SingletonGameObject<H5LocalBundleManager>
	{
		public delegate void OnProgresCallback(float _per);

		public enum kRESULT_TYPE
		{
			None,
			NeedToAll,
			NeedToPart,
			Error,
		}

		/// <summary>
		/// 다운로드 받을 데이터 리스트 
		/// </summary>
		private List<LOCAL_BUNDLE_DATA> m_ListOfDownloadData = new List<LOCAL_BUNDLE_DATA>();
		/// <summary>
		/// 로드 받을 데이터 리스트 
		/// </summary>
		private List<LOCAL_BUNDLE_DATA> m_ListOfLoadData	 = new List<LOCAL_BUNDLE_DATA>();
		/// <summary>
		/// 진행도 체크 액션
		/// </summary>
		private OnProgresCallback m_ProgressCallback;
		/// <summary>
		/// 번들 데이터
		/// </summary>
		private ASSET_BUNDLE_DATA m_BundleData;
		/// <summary>
		/// 번들 버전
		/// </summary>
		private int m_nBundleVersion;
		/// <summary>
		/// 캐싱 체크 결과 액션
		/// </summary>
		private Action<kRESULT_TYPE> m_ResultAction;

		private H5LocalBundleManager() {}

		public override void DisposeObject()
		{
			m_ListOfDownloadData.Clear();
			m_ListOfLoadData.Clear();

			m_ProgressCallback	= null;
			m_ResultAction		= null;
		}

		public void Initialization(int _bundleVersion)
		{
			m_nBundleVersion = _bundleVersion;
		}

		/// <summary>
		/// 스트리밍 에셋 경로에서 에셋번들 데이터를 요청한다.
		/// </summary>
		public void LoadBundleData(string _fileName, Action<kRESULT_TYPE> _callback)
		{
			m_ResultAction = _callback;

			// An empty or missing JSON reports Error straight through the given callback, not
			// through ResError.
			StartCoroutine(LoadStreamingAssets(_fileName, (string _json)=> 
			{
				if(string.IsNullOrEmpty(_json))
				{
					// error
					_callback.Invoke(kRESULT_TYPE.Error);
					return;
				}

				m_BundleData = ASSET_BUNDLE_DATA.ParseTo(_json);
				StartCoroutine(LoadLocalFile(m_BundleData.MANIFEST_NAME, Hash128.Parse(m_BundleData.HASH), ResManifest));
			}));
		}

		/// <summary>
		/// 스트리밍 에셋 경로에서 로컬 파일 가져와 로드/캐싱
		/// </summary>
		private IEnumerator LoadLocalFile(string _bundleName, Hash128 _hash, Action<string, string, AssetBundle> _callback)
		{
			string sPath = Application.streamingAssetsPath + "/";

			var cacheBundle	= new CachedAssetBundle(_bundleName, _hash);
			// Passing a CachedAssetBundle stores the bundle in Unity's cache, so a later
			// IsVersionCached check for this hash returns true. CRC 0 skips the CRC check.
			using (var request = UnityWebRequestAssetBundle.GetAssetBundle(sPath + _bundleName, cacheBundle, 0))
			{
				UnityWebRequestAsyncOperation async = request.SendWebRequest();
				while(true)
				{
					if(async.isDone && string.IsNullOrEmpty(async.webRequest.error))
					{
						AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);

						_callback.Invoke(string.Empty, _bundleName, bundle);
						// Progress is reported after the result callback, so the final value
						// arrives after the bundle has been handed over.
						InvokeProgress(async.progress);
						break;
					}

					if(false == string.IsNullOrEmpty(async.webRequest.error))
					{
						// On error the bundle name passed on is empty and the bundle is null.
						_callback.Invoke(async.webRequest.error, string.Empty, null);
						break;
					}

					InvokeProgress(async.progress);
					yield return null;
				}
			}
		}

		/// <summary>
		/// 매니페스트 파일 읽기
		/// </summary>
		private void ResManifest(string _error, string _bundleName, AssetBundle _bundle)
		{
			if(false == string.IsNullOrEmpty(_error))
			{
				ResError();
				return;
			}

			var manifest			= _bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
			string[] arrListOfName	= manifest.GetAllAssetBundles();
			int nLength				= arrListOfName.Length;
			for(int i=0; i<nLength; i++)
			{
				string	sBundleName	= arrListOfName[i];
				Hash128 hash		= manifest.GetAssetBundleHash(sBundleName);
				var cacheBundle		= new CachedAssetBundle(sBundleName, hash);
				if(Caching.IsVersionCached(cacheBundle))
				{
					// 캐싱된 버전
					m_ListOfLoadData.Add(new LOCAL_BUNDLE_DATA(sBundleName, hash));
				}
				else
				{
					// 미캐싱된 버전
					m_ListOfDownloadData.Add(new LOCAL_BUNDLE_DATA(sBundleName, hash));
				}

			}

			// Unloaded only after all hashes have been read from the manifest.
			_bundle.Unload(true);

			// Same outcome rule as H5BundleManager. Example: 4 bundles with 1 uncached gives
			// NeedToPart.
			if(m_ListOfDownloadData.Count == 0)
				m_ResultAction.Invoke(kRESULT_TYPE.None);
			else
				m_ResultAction.Invoke(m_ListOfDownloadData.Count == nLength ? kRESULT_TYPE.NeedToAll : kRESULT_TYPE.NeedToPart);
		}

		/// <summary>
		/// 스트리밍 에셋즈에 있는 파일 읽기
		/// </summary>
		private IEnumerator LoadStreamingAssets(string _path, Action<string> _callback)
		{
			var sb	= new StringBuilder();
			sb.Append(Application.streamingAssetsPath);
			sb.Append("/");
			sb.Append(_path);

			WWW www = new WWW("file://" + sb.ToString());
			while(false == www.isDone)
				yield return null;

			string sJson = Encoding.UTF8.GetString(www.bytes);
			_callback.Invoke(sJson);
			www.Dispose();

			sb.Clear();
		}

		/// <summary>
		/// 다운로드 받을 패킷 갯수
		/// </summary>
		public int GetDownloadPacketCount()
		{
			return m_ListOfDownloadData.Count;
		}

		/// <summary>
		/// 에셋 번들 다운로드 요청
		/// </summary>
		public void ReqBundleDownload(OnProgresCallback _callback)
		{
			// Loads one bundle at a time. Each completion starts the next, until the list is
			// empty. Progress therefore covers the current bundle only, not the whole set.
			SetProgressCallback(_callback);

			int nCount = m_ListOfDownloadData.Count;
			if(nCount == 0)
				return;

			var foundData	= m_ListOfDownloadData[0];
			m_ListOfDownloadData.RemoveAt(0);

			StartCoroutine(LoadLocalFile(foundData.NAME, foundData.HASH, (string _error, string _bundleName, AssetBundle _bundle) =>
			{
				// Bundles are registered in H5BundleManager, so assets are always served from its
				// dictionary.
				H5BundleManager.Instance.ResBundleDownload(_error, _bundleName, _bundle);
				ReqBundleDownload(_callback);
			}));
		}

		/// <summary>
		/// 에셋 번들 다운로드 요청 / 한개씩 가져오기
		/// </summary>
		public void ReqBundleDownload(Enum _enum, Action _callback)
		{
			// Matches the lowercased enum name, since bundle names are compared against the
			// lowercased form here. If no bundle matches (none may be left), the callback still
			// runs so the caller can continue.
			var foundData	= m_ListOfDownloadData.Find((LOCAL_BUNDLE_DATA _data)=> string.Equals(_data.NAME, _enum.ToString().ToLower()));
			if(null == foundData)
			{
				_callback.Invoke();
				return;
			}

			Debug.Log("name = " + _enum.ToString() + ", data = " + JsonUtility.ToJson(foundData));
			m_ListOfDownloadData.Remove(foundData);

			StartCoroutine(LoadLocalFile(foundData.NAME, foundData.HASH, (string _error, string _bundleName, AssetBundle _bundle) =>
			{
				H5BundleManager.Instance.ResBundleDownload(_error, _bundleName, _bundle);
				_callback.Invoke();
			}));
		}

		/// <summary>
		/// 에셋 번들 로드 요청
		/// </summary>
		public void ReqBundleLoad(OnProgresCallback _callback)
		{
			SetProgressCallback(_callback);

			int nCount = m_ListOfLoadData.Count;
			if(nCount == 0)
				return;

			var foundData	= m_ListOfLoadData[0];
			m_ListOfLoadData.RemoveAt(0);

			StartCoroutine(LoadLocalFile(foundData.NAME, foundData.HASH, (string _error, string _bundleName, AssetBundle _bundle) =>
			{
				H5BundleManager.Instance.ResBundleDownload(_error, _bundleName, _bundle);
				ReqBundleLoad(_callback);
			}));
		}
		/// <summary>
		/// 로드할 갯수
		/// </summary>
		public int GetLoadCount()
		{
			return m_ListOfLoadData.Count;
		}

		/// <summary>
		/// 다운로드 예상 사이즈 [MB]
		/// </summary>
		public double GetDownloadSize()
		{
			double	dDownloadSize	= 0.0;

			int nCount = m_ListOfDownloadData.Count;
			for(int i=0; i<nCount; i++)
			{
				LOCAL_BUNDLE_DATA data	= m_ListOfDownloadData[i];

				double dSize = 0.0;
				if(m_BundleData.BUNDLE_SIZE.TryGetValue(data.NAME, out dSize))
				{
					dDownloadSize	+= dSize;
				}
			}

			// Converts bytes to megabytes, with the same rule as H5BundleManager.GetDownloadSize.
			return dDownloadSize / (1024.0 * 1024.0);
		}

		/// <summary>
		/// 다운로드 예상 사이즈 [MB] 폼 문자열
		/// </summary>
		public string GetDownloadSizeToString()
		{
			return string.Format("{0:f2}", GetDownloadSize());
		}

		public void SetProgressCallback(OnProgresCallback _callback)
		{
			m_ProgressCallback	= _callback;
		}
		
		private void InvokeProgress(float _per)
		{
			if(null != m_ProgressCallback)
			{
				m_ProgressCallback.Invoke(_per);
			}
		}

		private void ResError()
		{
			Action<kRESULT_TYPE> action	= m_ResultAction;
			m_ResultAction	= null;
			action.Invoke(kRESULT_TYPE.Error);
		}
	}
}
