using UnityEngine;
using System.Collections.Generic;

public class SongSortingHelper
{
	/// <summary>
	/// Builds the list by insertion sort: each visible song goes before the first listed song it
	/// outranks, so the cost is quadratic in the song count.
	/// </summary>
	public static List<SongMetaData> EvaluateSortedSongMetaList()
	{
		//Init song list with all visible songs for the song menu screen
		List<SongMetaData> songs = new List<SongMetaData>();
		List<SongMetaData> metaList = GlobalVariables.SongMetaDatas;

		Dictionary<int, PlayerSongProgress> songProgressDict = GlobalVariables.songProgresses;
		
		foreach(SongMetaData meta in metaList)
		{
			//Skip hidden songs(visibility==-1)
			if(meta.visibility == -1){
				continue;
			}
			
			PlayerSongProgress matchingProgress = null;
			// A missing key leaves matchingProgress null, the same as having no record.
			songProgressDict.TryGetValue(meta.id, out matchingProgress);
			
			// A record that is not unlocked counts as no record in the unlock check and in
			// ranking.
			if(matchingProgress != null && !matchingProgress.unlocked){
				matchingProgress = null;
			}
			
			//Skip songs that are locked
			if(meta.visibility == 0 && matchingProgress == null){
				continue;
			}
			
			bool placedInList = false;
			for(int i = 0; i < songs.Count; i++)
			{
				PlayerSongProgress matchingProgress2 = null;
				songProgressDict.TryGetValue(songs[i].id, out matchingProgress2);
				if(matchingProgress2 != null && !matchingProgress2.unlocked){
					matchingProgress2 = null;
				}
				
				//Ranking prefers songs with an unlocked progress record, then bookmarked ones.
				//If none of the conditions applies, the progress record with the higher id goes higher in rank.
				if(CompareSongs(meta.id, matchingProgress, songs[i].id, matchingProgress2) < 0)
				{
					songs.Insert(i, meta);
					placedInList = true;
					break;
				}
			}
			
			if(!placedInList){
				songs.Add(meta);
			}
		}
		return songs;
	}

	/// <summary>
	/// A negative result puts the first song earlier. Without records on either side the higher
	/// song id ranks first, e.g. ids 7 and 3 give -4, so 7 goes first.
	/// </summary>
	private static int CompareSongs(int songId1, object progress1, int songId2, object progress2)
	{
		if(progress1 == null && progress2 == null){
			return songId2 - songId1;
		}
		if(progress1 == null){
			return 1;
		}
		if(progress2 == null){
			return -1;
		}
		if(GlobalVariables.IsSongBookmarked((progress1 as PlayerSongProgress).songId) && GlobalVariables.IsSongBookmarked((progress2 as PlayerSongProgress).songId)){
			// Progress ids are narrowed to int, so very far-apart ids could give a result with the
			// wrong sign.
			return (int)((progress2 as PlayerSongProgress).id - (progress1 as PlayerSongProgress).id);
		}
		if(GlobalVariables.IsSongBookmarked((progress1 as PlayerSongProgress).songId)){
			return -1;
		}
		if(GlobalVariables.IsSongBookmarked((progress2 as PlayerSongProgress).songId)){
			return 1;
		}
		return (int)((progress2 as PlayerSongProgress).id - (progress1 as PlayerSongProgress).id);
	}
}
