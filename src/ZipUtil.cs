using System;
using System.IO;
using UnityEngine;
using Ionic.Zip;


public class ZipUtil : MonoBehaviour {



	public static void Unzip(string filePath, string outDirectory) {

		byte[] buffer = new byte [2056];


		Debug.Log("Unzip Start!!" + filePath);

		FileStream fs = new FileStream(filePath,FileMode.Open, FileAccess.Read);


		using (ZipInputStream zipInStream = new ZipInputStream(fs))
		{
			ZipEntry entry;

			int size;
			string directoryPath;
			while ((entry = zipInStream.GetNextEntry()) != null) {

				int failedCount = 0;
				if( !IsInsideDirectory(outDirectory, Path.Combine(outDirectory, entry.FileName)) )
				{
					Debug.LogWarning("Skip entry:" + entry.FileName);
					continue;
				}
				if(entry.IsDirectory)
				{
					//フォルダの場合

					directoryPath = Path.GetDirectoryName( Path.Combine(outDirectory, entry.FileName) );
					Debug.Log("Directory:"+directoryPath);
					if( ! Directory.Exists( directoryPath ) )
					{
						Directory.CreateDirectory( directoryPath );
					}
				}else{
					//ファイルの場合
					do
					{
						string fileName = Path.Combine(outDirectory, entry.FileName);
						Debug.Log("File:"+fileName);
						try
						{
							using (var streamWriter = new FileStream( fileName  , FileMode.Create, FileAccess.Write))
							{
								using (var fileDataOutputStream = new BinaryWriter(streamWriter))
								{
									while ((size = zipInStream.Read(buffer, 0, buffer.Length)) > 0)
									{
										fileDataOutputStream.Write(buffer, 0, size);
									}
								}

								streamWriter.Close();
							}
						}catch( System.Exception )
						{
							directoryPath = Path.GetDirectoryName(fileName);
							Debug.Log("Directory:"+directoryPath);
							Directory.CreateDirectory( directoryPath );
							failedCount ++;
							if(10 <= failedCount)
							{
								break;
							}
							continue;
						}
						break;
					}while(true);
				}
			}
		}
		
		Debug.Log("Unzip Comp!!" + filePath);
	}

	private static bool IsInsideDirectory(string baseDirectory, string path) {
		string root = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
		if( !root.EndsWith(Path.DirectorySeparatorChar.ToString()) )
		{
			root += Path.DirectorySeparatorChar;
		}
		return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
	}


}
