using System;
using System.Text;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

namespace Bratara
{
	/// <summary>
	/// 스토리지 파일 받아와서 번들에 캐싱
	/// </summary>
	public sealed class H5BundleManager : SingletonGameObject<H5BundleManager>
	{
		/// <summary>
		/// Outcome of the cache check: None means every bundle is already cached, NeedToAll means
		/// none are, NeedToPart means some are, and Error means a storage request or download
		/// failed.
		/// </summary>
		public enum kRESULT_TYPE
		{
			None,
			NeedToAll,
			NeedToPart,
			Error,
		}

		/// <summary>
		/// 번들 데이터
		/// </summary>
		private ASSET_BUNDLE_DATA m_BundleData;
		/// <summary>
		/// 번들 처리 결과 액션
		/// </summary>
		private Action<kRESULT_TYPE> m_ResultAction;
		/// <summary>
		/// 다운로드 큐
		/// </summary>
		private Queue<DownloadBundlePacket> m_DownloadPacket = new Queue<DownloadBundlePacket>();
		/// <summary>
		/// 로드 큐
		/// </summary>
		private Queue<AssetBundleLoadPacket> m_LoadPacket = new Queue<AssetBundleLoadPacket>();
		/// <summary>
		/// 번들 캐싱 딕셔너리
		/// </summary>
		private Dictionary<string, AssetBundle> m_DicBundle = new Dictionary<string, AssetBundle>();

		/// <summary>
		/// 스토리지 서버 버전
		/// </summary>
		private int m_nBundleVersion;
		/// <summary>
		/// 스토리지 서버 폴더 경로
		/// </summary>
		private string m_sFBStorageRootPath;
		/// <summary>
		/// 스토리지 서버 하위 폴더 경로
		/// </summary>
		private string m_sFBStorageSubPath;


		private H5BundleManager() {}

		/// <summary>
		/// The queues and the dictionary are set to null here, so this manager cannot be reused
		/// once disposed.
		/// </summary>
		public override void DisposeObject()
		{
			m_BundleData	= null;
			m_ResultAction	= null;

			DisposePacket();
			DisposeBundle();

			DestroyImmediate(CacheGameObject);
		}

		private void DisposePacket()
		{
			int nCount = m_DownloadPacket.Count;
			for(int i=0; i<nCount; i++)
			{
				var packet = m_DownloadPacket.Dequeue();

				packet.DisposePacket();
				packet = null;
			}

			m_DownloadPacket.Clear();
			m_DownloadPacket = null;

			nCount = m_LoadPacket.Count;
			for(int i=0; i<nCount; i++)
			{
				var packet = m_LoadPacket.Dequeue();

				packet.DisposePacket();
				packet = null;
			}

			m_LoadPacket.Clear();
			m_LoadPacket = null;
		}

		private void DisposeBundle()
		{
			var iter = m_DicBundle.GetEnumerator();
			while(iter.MoveNext())
			{
				var pair = iter.Current;

				AssetBundle bundle = pair.Value;
				// Unload(true) also destroys assets already loaded from the bundle, so nothing
				// loaded from it should still be in use.
				bundle.Unload(true);
			}

			m_DicBundle.Clear();
			m_DicBundle = null;
		}

		public void InitFirebaseStoragePath(string _rootPath, string _subPath, int _bundleVersion)
		{
			m_sFBStorageRootPath= _rootPath;
			m_sFBStorageSubPath	= _subPath;
			m_nBundleVersion	= _bundleVersion;
		}

		/// <summary>
		/// Clears the callback before reporting, so one request reports Error at most once through
		/// this path and a retry started by the report keeps its own callback.
		/// </summary>
		private void ResError()
		{
			Action<kRESULT_TYPE> action	= m_ResultAction;
			m_ResultAction	= null;
			action.Invoke(kRESULT_TYPE.Error);
		}

		/// <summary>
		/// 에셋번들 데이터 요청
		/// </summary>
		public void ReqBundleData(string _fileName, Action<kRESULT_TYPE> _callback)
		{
			m_ResultAction	= _callback;

			// On failure ResError runs; on success ResBundleData receives the bundle description
			// JSON.
			var packet		= new FBGetStoragePacket(ResError, ResBundleData);
			packet.SetRootPath(m_sFBStorageRootPath);
			packet.AddPath(m_sFBStorageSubPath);
			packet.AddPath(_fileName);

			FirebaseManager.Instance.AddPacket(packet);
		}

		/// <summary>
		/// 에셋번들 데이터 파싱
		/// </summary>
		private void ResBundleData(string _json)
		{
			m_BundleData		= ASSET_BUNDLE_DATA.ParseTo(_json);

			// The manifest URI is cached per bundle version at
			// persistentDataPath/<version>/<manifest name>. An empty result means no cache, so the
			// URI is fetched from storage.
			string	sUri	= GetCachingBundleInfo(m_nBundleVersion, m_BundleData.MANIFEST_NAME);
			if(string.IsNullOrEmpty(sUri))
			{
				var packet	= new FBGetStorageUriPacket(ResError, ReqManifest);
				packet.SetRootPath(m_sFBStorageRootPath);
				packet.AddPath(m_sFBStorageSubPath);
				packet.AddPath(m_BundleData.MANIFEST_NAME);

				FirebaseManager.Instance.AddPacket(packet);
			}
			else
			{
				ReqManifest(sUri);
			}
		}
		/// <summary>
		/// 서버 버전의 메니페스트 요청
		/// </summary>
		private void ReqManifest(string _uri)
		{
			// Writes the URI for this version so a later run with the same version can skip the
			// storage lookup.
			CachingBundleInfo(m_nBundleVersion, m_BundleData.MANIFEST_NAME, _uri);

			var packet	= new DownloadBundlePacket(m_BundleData.MANIFEST_NAME, ResManifest);
			packet.SetPath(_uri);
			packet.SetHash(Hash128.Parse(m_BundleData.HASH));
			// Auto release is off because the manifest bundle must stay loaded until every
			// bundle's hash has been read. It is unloaded manually once that is done.
			packet.SetBundleAutoRelease(false);

			DownloadManager.Instance.AddPacket(packet);
		}

		/// <summary>
		/// 메니페스트 종속 데이터 기반 번들 요청
		/// </summary>
		private void ResManifest(string _error, string _bundleName, AssetBundle _bundle)
		{
			if(false == string.IsNullOrEmpty(_error))
			{
				ResError();
				return;
			}

			// URI replies can arrive in any order. This counter, failed replies included, lets only
			// the last reply unload the manifest and finish the check.
			int	nCheckCount			= 0;
			// However many of the addresses fail, the check reports Error once, at the first.
			bool bFailed			= false;
			var manifest			= _bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
			string[] arrListOfName	= manifest.GetAllAssetBundles();
			int nLength				= arrListOfName.Length;
			for(int i=0; i<nLength; i++)
			{
				string sBundleName	= arrListOfName[i];
				var packet			= new FBGetStorageUriPacket(() =>
				{
					if(++nCheckCount == nLength)
						_bundle.Unload(true);
					if(bFailed == false) { bFailed = true; ResError(); }
				}, (string _uri) =>
				{
					nCheckCount++;

					// The manifest hash decides whether Unity's cache already holds this exact
					// version. If it does, the bundle is only loaded; if not, it is queued for
					// download.
					Hash128 hash	= manifest.GetAssetBundleHash(sBundleName);
					var cacheBundle	= new CachedAssetBundle(sBundleName, hash);
					if(Caching.IsVersionCached(cacheBundle))
					{
						AssetBundleLoadPacket pac	= new AssetBundleLoadPacket(sBundleName, ResBundleDownload);
						pac.SetPath(_uri);
						pac.SetHash(hash);
						pac.SetBundleAutoRelease(false);

						m_LoadPacket.Enqueue(pac);
					}
					else
					{
						var pac	= new DownloadBundlePacket(sBundleName, ResBundleDownload);
						pac.SetPath(_uri);
						pac.SetHash(hash);
						pac.SetBundleAutoRelease(false);

						m_DownloadPacket.Enqueue(pac);
					}

					if(nCheckCount == nLength)
					{
						// The manifest is unloaded only after all replies, since every pending
						// callback still reads hashes from it.
						_bundle.Unload(true);
						if(bFailed == true)
							return;

						// Example: with 10 bundles, 0 queued gives None, 10 gives NeedToAll and 3
						// gives NeedToPart.
						if(m_DownloadPacket.Count == 0)
						m_ResultAction.Invoke(kRESULT_TYPE.None);
						else
						m_ResultAction.Invoke(m_DownloadPacket.Count == nLength ? kRESULT_TYPE.NeedToAll : kRESULT_TYPE.NeedToPart);
					}
				});
				packet.SetRootPath(m_sFBStorageRootPath);
				packet.AddPath(m_sFBStorageSubPath);
				packet.AddPath(sBundleName);

				FirebaseManager.Instance.AddPacket(packet);
			}
		}

		public void ResBundleDownload(string _error, string _bundleName, AssetBundle _bundle)
		{
			// On error the bundle is not registered, so LoadBundleObject returns null for it.
			if(false == string.IsNullOrEmpty(_error))
				return;

			// Dictionary.Add throws if the same bundle name is registered twice.
			m_DicBundle.Add(_bundleName, _bundle);
		}

		/// <summary>
		/// 에셋 번들 다운로드 요청
		/// </summary>
		public void ReqBundleDownload(DownloadBasedPacket.OnProgresCallback _callback)
		{
			// This drains the queue, so GetDownloadPacketCount and GetDownloadSize return 0
			// afterwards. Read the size before calling this.
			int nCount = m_DownloadPacket.Count;
			for(int i=0; i<nCount; i++)
			{
				var packet = m_DownloadPacket.Dequeue();
				packet.SetProgressCallback(_callback);

				DownloadManager.Instance.AddPacket(packet);
			}
		}
		/// <summary>
		/// 다운로드 받을 패킷 갯수
		/// </summary>
		public int GetDownloadPacketCount()
		{
			return m_DownloadPacket.Count;
		}

		/// <summary>
		/// 에셋 번들 로드 요청
		/// </summary>
		public void ReqBundleLoad(DownloadBasedPacket.OnProgresCallback _callback)
		{
			int nCount = m_LoadPacket.Count;
			for(int i=0; i<nCount; i++)
			{
				var packet = m_LoadPacket.Dequeue();
				packet.SetProgressCallback(_callback);

				DownloadManager.Instance.AddPacket(packet);
			}
		}
		/// <summary>
		/// 로드 패킷 갯수
		/// </summary>
		public int GetLoadPacketCount()
		{
			return m_LoadPacket.Count;
		}

		/// <summary>
		/// 다운로드 받야할 데이터 크기 ( mb )
		/// </summary>
		public double GetDownloadSize()
		{
			// BUNDLE_SIZE holds bytes. A bundle missing from it adds 0. Example: 5,242,880 bytes
			// gives 5.00 MB.
			double	dDownloadSize	= 0.0;

			var iter	= m_DownloadPacket.GetEnumerator();
			while(iter.MoveNext())
			{
				string	sBundleName	= iter.Current.GetBundleName();

				double dSize = 0.0;
				if(m_BundleData.BUNDLE_SIZE.TryGetValue(sBundleName, out dSize))
				{
					dDownloadSize	+= dSize;
				}
			}

			return dDownloadSize / (1024.0 * 1024.0);
		}

		/// <summary>
		/// 다운로드 받을 크기 텍스트로 반환
		/// </summary>
		public string GetDownloadSizeToString()
		{
			return string.Format("{0:f2}", GetDownloadSize());
		}

		/// <summary>
		/// 최대 캐싱 크기 ( _mb x 1024 x 1024) Byte ( 기본 200 MB )
		/// </summary>
		public void SetMaxCachingSize(int _mb=200)
		{
			// 0 is passed through unchanged. The product is int arithmetic, so _mb must stay below
			// 2048 to avoid overflow. Example: 200 gives 209,715,200 bytes.
			Caching.maximumAvailableDiskSpace	= 0 == _mb ? 0 : _mb * 1024 * 1024;
		}

		/// <summary>
		/// 번들에 캐싱된 에셋 반환
		/// </summary>
		public T LoadBundleObject<T>(string _bundleName, string _fileName) where T : UnityEngine.Object
		{
			AssetBundle bundle = null;
			// Returns null when the bundle was never registered or failed to load.
			if(m_DicBundle.TryGetValue(_bundleName, out bundle))
			{
				return bundle.LoadAsset<T>(_fileName);
			}

			return null;
		}

		/// <summary>
		/// 캐시된 번들 에셋 정보 로드
		/// </summary>
		private string GetCachingBundleInfo(int _ver, string _fileName)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(Application.persistentDataPath);
			sb.Append("/");
			sb.Append(_ver);
			sb.Append("/");
			sb.Append(_fileName);
			if(false == File.Exists(sb.ToString()))
				return string.Empty;

			return File.ReadAllText(sb.ToString());
		}

		/// <summary>
		/// 번들 캐쉬를 삭제
		/// </summary>
		public void ClearCache(int _ver)
		{
			// Version 0 is never deleted.
			if(0 == _ver)
				return;

			string sPath	= Application.persistentDataPath + "/" + _ver;
			if(Directory.Exists(sPath))
			{
				// Recursive delete removes every cached URI file stored for that version.
				Directory.Delete(sPath, true);
			}
		}
		/// <summary>
		/// 에셋 번들 정보 캐싱
		/// </summary>
		private void CachingBundleInfo(int _ver, string _fileName, string _content)
		{
			StringBuilder	sb		= new StringBuilder();
			sb.Append(Application.persistentDataPath);
			sb.Append("/");
			sb.Append(_ver);
			if(false == Directory.Exists(sb.ToString()))
			{
				Directory.CreateDirectory(sb.ToString());
			}

			sb.Append("/");
			sb.Append(_fileName);
			File.WriteAllText(sb.ToString(), _content);
		}
	}
}
