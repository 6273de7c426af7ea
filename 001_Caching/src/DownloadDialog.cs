/*
 * Downloads a list of files one at a time through the FileDownloader on the same object, with
 * progress labels, stall diagnostics and optional hints. Each finished file calls back into
 * OnOneFileDownloaded, which either retries that file or adds its size to completedSize and
 * advances downloadIndex. A quarter-second coroutine and Update read this shared state. Moving
 * past the last task dismisses the dialog and tears down its views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DownloadDialog : Dialog{
	public UILabel statusLabel;
	public UILabel percentageLabel;
	public UILabel detailLabel;
	public UILabel debugLabel;
	public GameObject coreViewObject;
	public DownloadDialogHintView hintView;
	public List<FileDownloader.Task> tasks;
	public List<DownloadDialogHint> hints;
	public int downloadIndex;
	public DownloadDialogMascot mascot;
	FileDownloader downloader;
	public int totalSize;
	public int completedSize;
	
	public void Download(List<FileDownloader.Task> tasks, List<DownloadDialogHint> hints){
		this.tasks=tasks;
		this.hints=hints;
		// Starts at -1 because DownloadNextFile increments before use, so the first task requested
		// is index 0.
		downloadIndex=-1;
		downloader=GetComponent<FileDownloader>();
		DownloadNextFile();
		totalSize=0;
		foreach(FileDownloader.Task t in tasks)
			totalSize+=t.GetFileSizeInByte();
		completedSize=0;
		StartCoroutine(UpdatePerQuaterSecond());
		GetComponent<NSLookUpHelper>().StartNSLookUp();
		GetComponent<PingHelper>().StartPing();
	}
	
	public void Download(List<FileDownloader.Task> tasks){
		Download(tasks, null);
	}
	
	public float lastDownloadedSize;
	public float timeSinceLastProgressChange;
	void Update(){
		timeSinceLastProgressChange+=Time.deltaTime;
		// If progress has not changed for over 30 seconds, this shows the path, URL, error and
		// network lookup results; over 5 seconds, only the save path.
		if(timeSinceLastProgressChange>30f)
			debugLabel.text=downloader.GetCurrentSavePath()+"\n"+downloader.GetCurrentURL()+"\n"+downloader.GetError()+"\n"+GetComponent<NSLookUpHelper>().message+"\n"+GetComponent<PingHelper>().message;
		else if(timeSinceLastProgressChange>5f)
			debugLabel.text=downloader.GetCurrentSavePath();
	}
	
	IEnumerator UpdatePerQuaterSecond(){
		while(true){
			// Example: completedSize 2048 plus a 4096-byte current file at progress 0.5 gives
			// 4096; with totalSize 8192 that shows 50% and 4KB / 8KB.
			int downloaded=completedSize;
			// Once every task is done the index equals tasks.Count, so only completed bytes are
			// counted.
			if(downloadIndex<tasks.Count)
				downloaded+=(int)(GetComponent<FileDownloader>().progress*tasks[downloadIndex].GetFileSizeInByte());
			if(downloaded!=lastDownloadedSize)
				timeSinceLastProgressChange=0f;
			lastDownloadedSize=downloaded;
			percentageLabel.text=string.Format(Localization.Get("alb:gen:downloadDialogProgressFormat"), Mathf.RoundToInt(downloaded*100f/totalSize));
			detailLabel.text=string.Format("{0}KB / {1}KB", Mathf.RoundToInt(downloaded/1024), Mathf.RoundToInt(totalSize/1024));
			yield return new WaitForSeconds(0.25f);
		}
	}
	
	void OnOneFileDownloaded(){
		// A file that fails the check steps the index back, so DownloadNextFile requests the same
		// task again without counting its size.
		if(!FileDownloader.IsFileUpToDate(tasks[downloadIndex].fileProfile, true)){
			downloadIndex--;
			DownloadNextFile();
			return;
		}
		completedSize+=tasks[downloadIndex].GetFileSizeInByte();
		DownloadNextFile();
	}
	
	void CheckNewlyDownloadedFile(){
		
	}
	
	void DownloadNextFile(){
		downloadIndex++;
		if(downloadIndex>=tasks.Count){
			statusLabel.text=Localization.Get("alb:gen:downloadDialogFinishedMessage");
			OnDownloadCompleted();
		}else{
			statusLabel.text=Localization.Get("alb:gen:downloadDialogMessag")+" "+(downloadIndex+1)+"/"+tasks.Count;
			string url=tasks[downloadIndex].url;
			if(!url.StartsWith("http://"))
				url=GlobalVariables.config.resourceUrlPrefix+url;
			downloader.Download(url, tasks[downloadIndex].filePath, OnOneFileDownloaded);
		}
		OnIndexChanged();
	}
	
	protected virtual void OnIndexChanged(){
		
	}
	
	public void OnShowAnimationCompleted(){
		if(hints!=null){
			Debug.Log(hints.Count+" hint(s) are passed");
			hintView.Show(hints);
		}else
			Debug.Log("No hint has been passed");
	}
	
	void OnDownloadCompleted(){
		Dismiss();
		mascot.GetComponent<Animator>().SetBool("show",false);
		hintView.show=false;
	}
	
	public void OnDismissButtonPressed(){
		
	}
	
	public override void HandleBackButton(){
		
	}
	
	public override void OnDismissAnimationCompleted(){
		// The views are destroyed now, while unloading assets, running dismissAction and
		// destroying the dialog happen after a short delay.
		Invoke("OnDismissAnimationCompletedDelayed", 0.01f);
		Destroy(hintView.gameObject);
		Destroy(coreViewObject);
	}
	
	public override void OnDismissAnimationCompletedDelayed(){
		Resources.UnloadUnusedAssets();
		if(dismissAction!=null)
			dismissAction();
		Destroy(gameObject);
	}
}
