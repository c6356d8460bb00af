// Stand-in for XNA's Microsoft.Xna.Framework.Storage (the storage device), which MonoGame does
// not have. Only the members the game calls, over the file system: a container is the folder
// SavedGames/<name> in the documents folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
	public class StorageDevice
	{
		public bool IsConnected
		{
			get { return true; }
		}

		public StorageContainer OpenContainer(string name)
		{
			string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
			string path = System.IO.Path.Combine(documents, "SavedGames", name);
			Directory.CreateDirectory(path);
			return new StorageContainer(path);
		}
	}

	public class StorageContainer : IDisposable
	{
		public string Path;

		public StorageContainer(string path)
		{
			Path = path;
		}

		public void Dispose()
		{
		}
	}
}
