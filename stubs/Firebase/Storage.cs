// Stand-in for Firebase Storage: every bucket reads the files under stubs/Storage/.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Storage
{
	public sealed class FirebaseStorage
	{
		FirebaseStorage() { }

		public static FirebaseStorage GetInstance(string url)
		{
			return new FirebaseStorage();
		}

		public StorageReference GetReference(string location)
		{
			return new StorageReference(location);
		}
	}

	public sealed class StorageReference
	{
		readonly string m_Location;

		internal StorageReference(string _location)
		{
			m_Location = _location ?? string.Empty;
		}

		/// <summary>The file's full path, or null when the location leaves the folder or names no file (or folder, an asset bundle).</summary>
		string FindFile(bool _folder = false)
		{
			string root = Path.GetFullPath(Path.Combine(UnityEngine.StandIn.RootPath, "stubs", "Storage"));
			string file = Path.GetFullPath(Path.Combine(root, m_Location.TrimStart('/')));
			if (file.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) == false || (File.Exists(file) || _folder && Directory.Exists(file)) == false)
				return null;
			return file;
		}

		/// <summary>The file's bytes; faulted when it is missing or larger than the limit.</summary>
		public Task<byte[]> GetBytesAsync(long maxDownloadSizeBytes)
		{
			string file = FindFile();
			if (file == null)
				return Task.FromException<byte[]>(new FileNotFoundException("Object does not exist at location: " + m_Location));
			if (new FileInfo(file).Length > maxDownloadSizeBytes)
				return Task.FromException<byte[]>(new InvalidOperationException("The object at " + m_Location + " exceeds the maximum allowed size"));
			return Task.FromResult(File.ReadAllBytes(file));
		}

		/// <summary>A file:// address of the file or asset bundle; faulted when it is missing.</summary>
		public Task<Uri> GetDownloadUrlAsync()
		{
			string file = FindFile(true);
			if (file == null)
				return Task.FromException<Uri>(new FileNotFoundException("Object does not exist at location: " + m_Location));
			return Task.FromResult(new Uri(file));
		}
	}
}
