/*
 * Downloads files into the app's persistent data folder and checks local copies against an
 * expected size and MD5. Download records the URL and save path, resets progress and error, and
 * resolves the path inside the data folder. It then deletes any existing file and sends a GET
 * request. The request's callback writes the bytes on success or sets error, and it calls the
 * listener whatever the result. The progress, error, URL and save-path fields are shared by all
 * calls, so they reflect only the latest Download. Task turns file or image profiles into URL and
 * path pairs whose sizes can be summed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using UnityEngine;

public class FileDownloader : MonoBehaviour
{
	public struct Task
	{
		public FileProfile fileProfile;

		public string url;

		public string filePath;

		public Task(FileProfile f)
		{
			fileProfile = f;
			filePath = f.filename;
			url = f.url;
		}

		/// <summary>
		/// Builds a new FileProfile from the image's MD5, size and URL, using GetFilename for the
		/// name. This lets image tasks go through the same size and up-to-date checks as file
		/// tasks.
		/// </summary>
		public Task(ImageProfile imageProfile)
		{
			FileProfile fileProfile = new FileProfile();
			fileProfile.md5 = imageProfile.md5;
			fileProfile.filename = imageProfile.GetFilename();
			fileProfile.fileSize = imageProfile.fileSize;
			filePath = fileProfile.filename;
			fileProfile.url = imageProfile.url;
			this.fileProfile = fileProfile;
			url = fileProfile.url;
		}

		public int GetFileSizeInByte()
		{
			// A default-constructed Task has a null profile and counts as zero bytes.
			if (fileProfile != null)
			{
				return fileProfile.fileSize;
			}
			return 0;
		}
	}

	public float progress;

	private string currentSavePath;

	private string currentURL;

	private string error;

	public string GetCurrentSavePath()
	{
		return currentSavePath;
	}

	public string GetCurrentURL()
	{
		return currentURL;
	}

	public string GetError()
	{
		return error;
	}

	public void Download(Task task, Action listener)
	{
		Download(task.url, task.filePath, listener);
	}

	public void Download(string url, string savePath, Action listener)
	{
		currentSavePath = savePath;
		currentURL = url;
		Resources.UnloadUnusedAssets();
		progress = 0f;
		error = null;
		// Appending the current time as a query string gives each request a distinct URL.
		WWW www = new WWW(url + "?" + GlobalVariables.GetCurrentTime());
		string path = GetPathInDataFolder(savePath);
		// An invalid save path sets error and calls the listener at once, and no request is sent.
		if (path == null)
		{
			error = "Invalid save path: " + savePath;
			SkyLogger.LogError(error);
			if (listener != null)
			{
				listener();
			}
			return;
		}
		// Deleting the old file first means the File.Exists check in the callback passes for this
		// download. It also means a failed download leaves no stale copy behind.
		File.Delete(path);
		HTTPRequest request = new HTTPRequest(new Uri(url + "?" + GlobalVariables.GetCurrentTime()), delegate(HTTPRequest originalRequest, HTTPResponse response)
		{
			BinaryWriter binaryWriter = null;
			HTTPRequestStates state = originalRequest.State;
			switch (state)
			{
			case HTTPRequestStates.Finished:
				// Only a finished request with a success status writes data; every other case logs
				// and sets the error, and the listener runs in all cases.
				if (!response.IsSuccess)
				{
					error = "Server responded with status " + response.StatusCode;
					SkyLogger.LogError(error);
				}
				else if (!File.Exists(path) && www.error == null)
				{
					binaryWriter = new BinaryWriter(File.OpenWrite(path));
					binaryWriter.Write(response.Data);
					binaryWriter.Flush();
					binaryWriter.Close();
				}
				break;
			case HTTPRequestStates.Error:
				SkyLogger.LogError("Request Finished with Error! " + ((originalRequest.Exception == null) ? "No Exception" : (originalRequest.Exception.Message + "\n" + originalRequest.Exception.StackTrace)));
				error = (originalRequest.Exception == null) ? "Request Finished with Error!" : originalRequest.Exception.Message;
				break;
			case HTTPRequestStates.Aborted:
				SkyLogger.LogWarning("Request Aborted!");
				error = "Request Aborted!";
				break;
			case HTTPRequestStates.ConnectionTimedOut:
				SkyLogger.LogError("Connection Timed Out!");
				error = "Connection Timed Out!";
				break;
			case HTTPRequestStates.TimedOut:
				SkyLogger.LogError("Processing the request Timed Out!");
				error = "Processing the request Timed Out!";
				break;
			}
			if (listener != null)
			{
				listener();
			}
		});
		request.MethodType = HTTPMethods.Get;
		request.OnProgress = (req, downloaded, length) =>
		{
			// When the server reports no length, progress stays at 0 instead of dividing by zero.
			// For example, 512 of 2048 bytes gives 0.25.
			progress = (length > 0) ? ((float)downloaded / length) : 0f;
		};
		request.Send();
		StartCoroutine(request);
	}

	/// <summary>
	/// Polls the WWW until it finishes, mirroring its progress, and then applies the same path and
	/// existence checks as Download before writing.
	/// </summary>
	private IEnumerator WaitForRequest(WWW www, string savePath, Action listener)
	{
		while (!www.isDone)
		{
			progress = www.progress;
			yield return null;
		}
		yield return www;
		string path = GetPathInDataFolder(savePath);
		if (path == null)
		{
			error = "Invalid save path: " + savePath;
		}
		else if (File.Exists(path) || www.error != null)
		{
			error = www.error;
		}
		else
		{
			BinaryWriter binaryWriter = new BinaryWriter(File.OpenWrite(path));
			binaryWriter.Write(www.bytes);
			binaryWriter.Flush();
			binaryWriter.Close();
		}
		if (listener != null)
		{
			listener();
		}
	}

	private static string GetPathInDataFolder(string relativePath)
	{
		// The trailing separator stops the prefix check from accepting a sibling folder whose name
		// only starts with the data folder's name. A relative path such as "../x" resolves outside
		// the base and returns null.
		string basePath = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
		if (!fullPath.StartsWith(basePath, StringComparison.Ordinal))
		{
			return null;
		}
		return fullPath;
	}

	public bool FileExists(string filename)
	{
		// Unlike Download, this combines the name without the data-folder prefix check.
		string path = Path.Combine(Application.persistentDataPath, filename);
		return File.Exists(path);
	}

	public static bool IsFileUpToDate(FileProfile f)
	{
		return IsFileUpToDate(f, false);
	}

	public static bool IsFileUpToDate(FileProfile f, bool forceMd5Evaluation)
	{
		// A profile with no MD5 counts as current without the disk being checked.
		if (f.md5 == null)
		{
			return true;
		}
		string path2 = Path.Combine(Application.persistentDataPath, f.filename);
		if (!File.Exists(path2))
		{
			return false;
		}
		// Size is compared first, and the MD5 is computed only when sizes match. An expected 1000
		// bytes against a local 998 returns false without hashing. forceMd5Evaluation is passed
		// inverted to GetMD5FromFile.
		if (new FileInfo(path2).Length == f.fileSize)
		{
			string mD5FromFile = MD5Helper.GetMD5FromFile(path2, !forceMd5Evaluation);
			if (string.Compare(mD5FromFile, f.md5) == 0)
			{
				return true;
			}
			SkyLogger.Log(string.Format("file out-of-date. {0} remoteMd5[{1}] localMd5[{2}]", f.filename, mD5FromFile, f.md5));
			return false;
		}
		SkyLogger.Log(string.Format("file size does not match. {0} localFileSize[{1}] mdbFileSize[{2}]", f.filename, new FileInfo(path2).Length, f.fileSize));
		return false;
	}

	public static int EvalauateTotalSizeInByte(List<Task> tasks)
	{
		int totalSize = 0;
		for (int i = 0; i < tasks.Count; i++)
		{
			// Tasks without a profile add 0 to the total.
			totalSize += tasks[i].GetFileSizeInByte();
		}
		return totalSize;
	}
}
