/*
 * Static helpers over System.IO: CombineAll folds any number of path parts through Path.Combine
 * starting from an empty string, and DeleteRecursive deletes a directory's files and
 * subdirectories depth-first before removing the directory itself.
 */
using System.IO;

namespace ZennoVik
{
	public class IO
	{
		public static class Path
		{
			public static string CombineAll(params string[] paths)
			{
				string newPath = string.Empty;

				foreach (string path in paths) {
					newPath = System.IO.Path.Combine(newPath, path);
				}

				return newPath;
			}
		}

		public static class Directory
		{
			public static void DeleteRecursive(string path)
			{
				if (System.IO.Directory.Exists(path)) {
					DirectoryInfo d = new DirectoryInfo(path);

					foreach(System.IO.FileInfo file in d.GetFiles()) file.Delete();
					foreach(System.IO.DirectoryInfo subdir in d.GetDirectories()) DeleteRecursive(subdir.FullName);

					d.Delete();
				}
			}
		}
	}
}
