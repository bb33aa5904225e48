/*
 * Storage packets that build a file path inside a bucket. SetRootPath picks the storage instance
 * and AddPath adds path segments, and GetStorageReference combines the two for the subclass's
 * Execute.
 */
using System;
using Firebase.Storage;
using UnityEngine;

namespace Bratara
{
	public abstract class FBBasedStoragePacket : FBBasedPacket
	{
		private FirebaseStorage m_RootStorage;
		/// <summary>
		/// Accumulated relative path. It starts null, and the first AddPath sets it.
		/// </summary>
		private string          m_sAddPath;

        public FBBasedStoragePacket(Action _failurCallback, Action<string> _successCallback) : base(_failurCallback, _successCallback)
        {
            
        }


		public override void DisposeObject()
		{
			base.DisposeObject();
			m_RootStorage = null;
		}

        /// <summary>
        /// Must be called before Execute, because GetStorageReference dereferences the instance
        /// this creates.
        /// </summary>
        public virtual void SetRootPath(string _rootPath)
		{
			m_RootStorage = FirebaseStorage.GetInstance(_rootPath);
		}

		/// <summary>
		/// Joins segments with one slash, using ExtensionManager: a slash is appended to any
		/// existing path, and the new segment's leading slash is removed, so "dir" then "/file"
		/// yields "dir/file".
		/// </summary>
		public void AddPath(string _path)
		{
			if (string.IsNullOrEmpty(m_sAddPath) == false)
			{
				m_sAddPath = ExtensionManager.AppendLastSlash(m_sAddPath);
			}

			m_sAddPath += ExtensionManager.RemoveFirstSlash(_path);
		}


        protected StorageReference GetStorageReference()
		{
			return m_RootStorage.GetReference(m_sAddPath);
		}
    }
}
