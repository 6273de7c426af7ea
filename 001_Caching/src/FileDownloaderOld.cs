/*
 * Downloads a file from a URL into the app's persistent data folder, and checks whether a local
 * copy matches a file profile's size and MD5. Download resets shared state (progress, current URL,
 * save path) and deletes any existing local copy, then starts the WaitForRequest coroutine, which
 * tracks progress, writes the bytes and calls the listener. These fields are overwritten by every
 * Download call, so overlapping downloads on one component share them.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class FileDownloaderOld : MonoBehaviour {
	public float progress;
	private string currentSavePath;
	private string currentURL;
	private string error;

	/// <summary>
	/// Pairs a FileProfile with the URL and the file path taken from it.
	/// </summary>
	public struct Task {
		public FileProfile fileProfile;
		public string url;
		public string filePath;
		
		public Task(FileProfile f) {
			fileProfile = f;
			url = f.url;
			filePath = f.filename;
		}
		
		/// <summary>
		/// A task with no profile counts as zero bytes.
		/// </summary>
		public int GetFileSizeInByte() {
			return (fileProfile != null ? fileProfile.fileSize : 0);
		}		
	}

	public string GetCurrentSavePath() {
		return currentSavePath;
	}	

	public string GetCurrentURL() {
		return currentURL;
	}	
	
	public string GetError() {
		return error;
	}

	/// <summary>
	/// The task's filePath is treated as relative to Application.persistentDataPath.
	/// </summary>
	public void Download(Task task, Action listener) {
		Download(task.url, task.filePath, listener);
	}

	public void Download(string url, string savePath, Action listener) {
		currentSavePath = savePath;
		currentURL = url;
		Resources.UnloadUnusedAssets();
		progress = 0f;

		WWW www = new WWW(url + "?t=" + GlobalVariables.GetCurrentTime());
		string localPath = Path.Combine (Application.persistentDataPath, savePath);

		// Clearing the old copy first matters because WaitForRequest writes only when no file
		// exists at this path.
		File.Delete(localPath);

		SkyLogger.Log(string.Format("Downloading ... {0} to {1}", www.url, localPath));

		StartCoroutine(WaitForRequest(www, savePath, listener));
	}

	public bool FileExists(string filename) {
		string path = Path.Combine (Application.persistentDataPath, filename);
		return File.Exists(path);
	}

	// MD5 calculation is expensive, use the filesize to check
	public static bool IsFileUpToDate(FileProfile f) {
		return IsFileUpToDate(f, false);
	}

	/// <summary>
	/// A profile with no MD5 counts as up to date. A missing file or a size mismatch counts as out
	/// of date, and the MD5 is computed only after the sizes match.
	/// </summary>
	public static bool IsFileUpToDate(FileProfile f, bool forceMd5Evaluation) {
		if (f.md5 == null) return true;

		string localMD5 = null;
		string dest = Path.Combine (Application.persistentDataPath, f.filename);

		if (File.Exists(dest)) {

			//check the file size
			FileInfo info = new FileInfo(dest);
			if (info.Length == f.fileSize) {

				//check MD5
				localMD5 = MD5Helper.GetMD5FromFile(dest, !forceMd5Evaluation);
				if (string.Compare(localMD5, f.md5) == 0) {
					return true;			
				}
				else {
					SkyLogger.Log(string.Format("Local file MD5  ({0}) doesnt match ({1}.{2})", f.filename, localMD5, f.md5));
					return false;
				}

			} else {
				SkyLogger.Log(string.Format("Local file size ({0}) doesnt match ({1}.{2})", f.filename, info.Length, f.fileSize));
			}			
		}

		return false; //if the file doesnt exist at all, that means its not up to date .. 
	}

	private IEnumerator WaitForRequest(WWW www, string savePath, Action listener) {
		while (!www.isDone) {
			progress = www.progress;
			yield return null;
		}
        yield return www;

		BinaryWriter local = null;
		string localPath = Path.Combine (Application.persistentDataPath, savePath);

		if (File.Exists(localPath) || www.error != null) {
			error = www.error;
		}
		else {
			error = null;
			local = new BinaryWriter( File.OpenWrite(localPath) );
			local.Write(www.bytes);

			local.Flush();
			local.Close();		
		}
				   
		// The listener runs in every case, so callers check GetError to tell success from failure.
		if( listener != null ) {
			listener();
		}
	}

	/// <summary>
	/// Sums in int: sizes 100 and 250 give 350.
	/// </summary>
	static public int EvalauateTotalSizeInByte(List<Task> tasks) {
		int res = 0;
		for(int i = 0 ; i < tasks.Count ; ++i) {
			res += tasks[i].GetFileSizeInByte();
		}

		return res;
	}
}
