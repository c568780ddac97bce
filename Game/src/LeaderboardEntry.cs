using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// The leaderboard entry class holds information for a leaderboard entry for an Individual player
/// </summary>
public class LeaderboardEntry {

	public string DisplayName;
	public string PlayFabId;
	public int Position;
	public int StatValue;
	public string wins = string.Empty;
	public string levels = string.Empty;
	public Texture2D avatar;
	public int avatarId;
	public string avatarUrl;

	public LeaderboardEntry( PlayerLeaderboardEntry entry )
	{
		DisplayName = entry.DisplayName;
		PlayFabId = entry.PlayFabId;
		Position = entry.Position+1;
		avatarUrl = entry.Profile.AvatarUrl;
		StatValue = entry.StatValue;


	}

	/// <summary>
	/// Fetchs the wins.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void fetchWins( Action<string> callback )
	{
		if( string.IsNullOrEmpty( wins ) )
		{
			PlayFabManager.instance.GetPlayerTitleData( PlayFabId, "winCount", (bool success, string val)=>{
				
				if( success == true )
				{
					wins = "WINS " + val;
				}
				else
				{
					wins = "WINS 0";
				}
				
				if( callback != null )
				{
					callback( wins );
				}		
			} );
		}
		else
		{
			if( callback != null )
			{
				callback( wins );
			}		
		}
	}

	/// <summary>
	/// Fetchs the levels.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void fetchLevels( Action<string> callback )
	{
		if( string.IsNullOrEmpty( levels ) )
		{
			PlayFabManager.instance.GetPlayerTitleData( PlayFabId, "level", (bool success, string val)=>{
				
				if( success == true )
				{
					levels = "LEVEL " + val;
					Debug.Log(levels);
				}
				else
				{
					levels = "LEVEL 0";
					Debug.Log(levels +" fail "+PlayFabId);
				}
				
				if( callback != null )
				{
					callback( levels );
				}		
			} );
		}
		else
		{
			if( callback != null )
			{
				callback( levels );
			}
		}
	}

	/// <summary>
	/// Gets the avatar.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public IEnumerator getAvatar( Action<Texture2D> callback )
	{
		if( IsValidURL( avatarUrl ) )
		{
			WWW www = new WWW( avatarUrl );
			yield return www;
			
			Texture2D texture = www.texture;
			if( texture != null && texture.width > 8 )
			{
				avatar = texture;
			}
			else
			{
				avatar = Resources.Load<Texture2D>("ProfilePage/avatars/" + 1 );
			}	
			www.Dispose();
			
			if( callback != null )
			{
				callback( avatar );
			}
		}
		else
		{
			PlayFabManager.instance.GetPlayerTitleData( PlayFabId, "guestAvatarID", (bool success, string val)=>{
				
				if( success == true )
				{
					avatarId = int.Parse( val );
					loadLocalProfilePic( avatarId, callback );
				}
				else
				{
					loadLocalProfilePic( 0, callback );
				}
			} );
		}
		
		yield return null;
	}

	/// <summary>
	/// Determines whether this instance is valid URL the specified url.
	/// </summary>
	/// <returns><c>true</c> if this instance is valid URL the specified url; otherwise, <c>false</c>.</returns>
	/// <param name="url">URL.</param>
	private bool IsValidURL( string url )
	{
		return Uri.IsWellFormedUriString( url, UriKind.Absolute );
	}
	
	/// <summary>
	/// Loads the local profile picture.
	/// </summary>
	/// <param name="profId">Prof identifier.</param>
	private void loadLocalProfilePic( int profId, Action<Texture2D> callback )
	{
		avatar = Resources.Load<Texture2D>("ProfilePage/avatars/" + ( profId + 1 ) );
		
		if( callback != null )
		{
			callback( avatar );
		}
	}

}
