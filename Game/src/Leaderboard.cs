using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;


/// <summary>
/// This class has functionality to manage the leaderboard scene.
/// creates, loads and populates the leaderboard with the leaderboard from the cloud
/// </summary>
public class Leaderboard : MonoBehaviour {

	public GameObject mLevelLeaderboardList;

	public GameObject mWinLeaderboardList;

	public GameObject mHeaderWinSelector;

	public GameObject mHeaderLevelSelector;

	public GameObject mLoader;

	public Text mWinsText;

	public Text mLevelsText;	

	private LeanTweenType IN_EASE_TYPE = LeanTweenType.linear;
	
	private LeanTweenType OUT_EASE_TYPE = LeanTweenType.linear;

	private const float TWEENSPEED = 0.5f;

	/// <summary>
	/// The dialog panel.
	/// </summary>
	public GameObject dialogPanel;

	/// <summary>
	/// The callback count.
	/// </summary>
	int callbackCount;

	/// <summary>
	/// The m is show.
	/// </summary>
	private bool mIsShow;

	/// <summary>
	/// The m my leaderboard entry.
	/// </summary>
	public LeaderboardEntry mMyLeaderboardEntry;

	/// <summary>
	/// The m leader board around player.
	/// </summary>
	List<PlayerLeaderboardEntry> mLeaderBoardAroundPlayer;

	/// <summary>
	/// The m leader board top players.
	/// </summary>
	List<PlayerLeaderboardEntry> mLeaderBoardTopPlayers;

	/// <summary>
	/// The m my toplobaord entry.
	/// </summary>
	public LeaderboardEntry mMyTopleaderboardEntry;

	/// <summary>
	/// The m level leaderboard entries.
	/// </summary>
	List<LeaderboardEntry> mLevelLeaderboardEntries = new List<LeaderboardEntry>();

	/// <summary>
	/// The m wins leaderboard entries.
	/// </summary>
	List<LeaderboardEntry> mWinsLeaderboardEntries = new List<LeaderboardEntry>();

	/// <summary>
	/// The m level leaderboard items.
	/// </summary>
	public List<GameObject> mLevelLeaderboardItems = new List<GameObject>();

	/// <summary>
	/// The m win leaderboard items.
	/// </summary>
	public List<GameObject> mWinLeaderboardItems = new List<GameObject>();

	/// <summary>
	/// Raises the leaderboard ready event.
	/// </summary>
	new public static event Action onLeaderboardReady = delegate { };

	/// <summary>
	/// Raises the leaderboard hidden event.
	/// </summary>
	new public static event Action onLeaderboardHidden = delegate { };

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
	
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			hideLeaderboard();
		}
	}

	/// <summary>
	/// Shows the level leaderboard.
	/// </summary>
	public void showLevelLeaderboard()
	{
		dialogPanel.SetActive (true);

		mIsShow = true;

		//Animate the leaderboard panel from outside the camera view and fetch the leaderboard on start
		LeanTween.value( dialogPanel, ( Vector2 val )=>{
			
			dialogPanel.GetComponent<RectTransform>().anchoredPosition = val;
			
		}, new Vector2( -2000f, 0 ), Vector2.zero, TWEENSPEED )
		.setEase( IN_EASE_TYPE )
		.setOnStart( ()=>{ 
			mLoader.SetActive( true );
			
			fetchLeaderboard();

		} );
	}
	
	/// <summary>
	/// Hides the leaderboard.
	/// </summary>
	public void hideLeaderboard()
	{
		mIsShow = false;
		
		//Animate the leaderboard panel out of the camera view
		LeanTween.value( dialogPanel, ( Vector2 val )=>{
			
			dialogPanel.GetComponent<RectTransform>().anchoredPosition = val;
			
		}, dialogPanel.GetComponent<RectTransform>().anchoredPosition, new Vector2( 2000f, 0 ), TWEENSPEED )
		.setEase( OUT_EASE_TYPE )
		.setOnComplete( ()=>{ 

			mLevelLeaderboardList.SetActive( false );
			
			mWinLeaderboardList.SetActive( false );

			if( onLeaderboardHidden != null )
			{
				onLeaderboardHidden();
			}
		} );
	}

	/// <summary>
	/// Fetchs the leaderboard.
	/// </summary>
	public void fetchLeaderboard ()
	{
		mLoader.SetActive( true );
		PlayFabManager.instance.GetTopPlayersLeaderboard( "MaxLevelLeaderboard", 10, GetMyPlayerLevelBoard );
	}

	/// <summary>
	/// Raises the callback event.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	/// <param name="leaderboardName">Leaderboard name.</param>
	/// <param name="leaderboardAroundPlayer">Leaderboard around player.</param>
	private void MyPlayerInLeaderboard(bool success, string leaderboardName, List<PlayerLeaderboardEntry> leaderboardAroundPlayer)
	{
		if( success )
		{
			Debug.Log("My Player In THe Leaderboard: Name - " + leaderboardAroundPlayer[0].DisplayName + "; Position - " + leaderboardAroundPlayer[0].Position);

			int myPosition = leaderboardAroundPlayer[0].Position;

			if( myPosition >= 10 )
			{
				mMyLeaderboardEntry = new LeaderboardEntry( leaderboardAroundPlayer[0] );
			}
			else
			{
				mMyLeaderboardEntry = null;
			}
			
			levelLeaderboardCallback( true, leaderboardName, mLeaderBoardAroundPlayer );
		}
	}

	/// <summary>
	/// Raises the callback event.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	/// <param name="leaderboardName">Leaderboard name.</param>
	/// <param name="leaderboardAroundPlayer">Leaderboard around player.</param>
	private void levelLeaderboardCallback(bool success, string leaderboardName, List<PlayerLeaderboardEntry> leaderboardAroundPlayer)
	{
		if( success )
		{
			mLevelLeaderboardEntries.Clear();
			populateLeaderboard( leaderboardAroundPlayer, false );

			if( onLeaderboardReady != null )
			{
				onLeaderboardReady();
			}

			if( mIsShow == true )
			{
				PlayFabManager.instance.GetTopPlayersLeaderboard( "HighScoreLeaderboard", 10, GetMyPlayerTopLevelBoard );	        
			}
		}
	}

	/// <summary>
	/// Gets my player level board.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	/// <param name="leaderboardName">Leaderboard name.</param>
	/// <param name="leaderboardAroundPlayer">Leaderboard around player.</param>
	private void GetMyPlayerLevelBoard(bool success, string leaderboardName, List<PlayerLeaderboardEntry> leaderboardAroundPlayer)
	{
		if( success )
		{
			mLeaderBoardAroundPlayer = leaderboardAroundPlayer;
			PlayFabManager.instance.GetMyPlayerLeaderboard( "MaxLevelLeaderboard", 1, MyPlayerInLeaderboard );
		}
		else
		{
			winsLeaderboardCallback( false, leaderboardName, null );
		}
	}

	/// <summary>
	/// Gets my player top level board.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	/// <param name="leaderboardName">Leaderboard name.</param>
	/// <param name="leaderboardAroundPlayer">Leaderboard around player.</param>
	private void GetMyPlayerTopLevelBoard(bool success, string leaderboardName, List<PlayerLeaderboardEntry> leaderboardAroundPlayer)
	{
		if( success )
		{
			mLeaderBoardTopPlayers = leaderboardAroundPlayer;
			PlayFabManager.instance.GetMyPlayerLeaderboard( "HighScoreLeaderboard", 1, MyPlayerInTopboards );
		
		}
		else
		{
			winsLeaderboardCallback( false, leaderboardName, null );
		}
	}
	
	/// <summary>
	/// My the player in top boards.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	/// <param name="leaderboardName">Leaderboard name.</param>
	/// <param name="leaderboardAroundPlayer">Leaderboard around player.</param>
	private void MyPlayerInTopboards(bool success, string leaderboardName, List<PlayerLeaderboardEntry> leaderboardAroundPlayer)
	{
		if( success )
		{
			Debug.Log("My Player In The Top Leaderboard: Name - " + leaderboardAroundPlayer[0].DisplayName + "; Position - " + leaderboardAroundPlayer[0].Position);
			
			int myPosition = leaderboardAroundPlayer[0].Position;
			
			if( myPosition >= 10 )
			{
				mMyTopleaderboardEntry = new LeaderboardEntry( leaderboardAroundPlayer[0] );
			}
			else
			{
				mMyTopleaderboardEntry = null;
			}
			
			winsLeaderboardCallback( true, leaderboardName, mLeaderBoardTopPlayers );
		}
	}

	/// <summary>
	/// Raises the callback event.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	/// <param name="leaderboardName">Leaderboard name.</param>
	/// <param name="leaderboardAroundPlayer">Leaderboard around player.</param>
	private void winsLeaderboardCallback(bool success, string leaderboardName, List<PlayerLeaderboardEntry> leaderboardAroundPlayer)
	{
		if( success )
		{			
			mWinsLeaderboardEntries.Clear();
			populateLeaderboard( leaderboardAroundPlayer, true );
			
			if( mIsShow == true )
			{
				onLevelsSelected();
			}
		}
		else
		{
			DialogBox.Show("Sorry", "Some issues fetching the leaderboard.\n Try again later.", "OK",
			               delegate(bool ok) {
				hideLeaderboard();
			});
		}
	}

	/// <summary>
	/// Raises the wins selected event.
	/// </summary>
	public void onWinsSelected()
	{
		mWinsText.raycastTarget = false;
		mLevelsText.raycastTarget = true;
		
		mHeaderWinSelector.SetActive( true );
		mHeaderLevelSelector.SetActive( false );

		showWinsLeaderboard( mWinsLeaderboardEntries, true );
	}

	/// <summary>
	/// Raises the levels selected event.
	/// </summary>
	public void onLevelsSelected()
	{
		mWinsText.raycastTarget = true;
		mLevelsText.raycastTarget = false;
		
		mHeaderWinSelector.SetActive( false );
		mHeaderLevelSelector.SetActive( true );

		Debug.Log("&&&&&& count: " +  mLevelLeaderboardEntries.Count );
		showLevelLeaderboard( mLevelLeaderboardEntries, false );
	}

	/// <summary>
	/// Populates the leaderboard.
	/// </summary>
	/// <param name="entries">Entries.</param>
	private void populateLeaderboard( List<PlayerLeaderboardEntry> entries, bool isWins )
	{
		for( int count = entries.Count, i = 0; i < count; ++i )
		{
			PlayerLeaderboardEntry entry = entries[i];
			LeaderboardEntry leaderboardEntry = new LeaderboardEntry( entry );
			
			if( isWins == true )
			{
				mWinsLeaderboardEntries.Add( leaderboardEntry );
				continue;
			}
			
			mLevelLeaderboardEntries.Add( leaderboardEntry );
		}
	}

	/// <summary>
	/// Shows the level leaderboard.
	/// </summary>
	/// <param name="list">List.</param>
	/// <param name="isWins">If set to <c>true</c> is wins.</param>
	void showLevelLeaderboard( List<LeaderboardEntry> list, bool isWins )
	{
		mLevelLeaderboardList.SetActive( true );
		mWinLeaderboardList.SetActive( false );

		if( mMyLeaderboardEntry != null )
		{
			int count = list.Count-1;
			
			for( int i = 0; i < count; ++i )
			{
				LeaderboardEntry entry = list[i];		

				mLevelLeaderboardItems[i].GetComponent<LeaderboardItem>().setLeaderboardEntry( entry, isWins );
			}

			mLevelLeaderboardItems[count].GetComponent<LeaderboardItem>().setLeaderboardEntry( mMyLeaderboardEntry, isWins );
		}
		else
		{
			for( int count = list.Count, i = 0; i < count; ++i )
			{
				LeaderboardEntry entry = list[i];		
				
				mLevelLeaderboardItems[i].GetComponent<LeaderboardItem>().setLeaderboardEntry( entry, isWins );
			}
		}

		mLoader.SetActive( false );
	}
	
	/// <summary>
	/// Shows the wins leaderboard.
	/// </summary>
	/// <param name="list">List.</param>
	/// <param name="isWins">If set to <c>true</c> is wins.</param>
	void showWinsLeaderboard( List<LeaderboardEntry> list, bool isWins )
	{
		mWinLeaderboardList.SetActive( true );
		mLevelLeaderboardList.SetActive( false );

		if( mMyTopleaderboardEntry != null )
		{
			int count = list.Count-1;
			
			for( int i = 0; i < count; ++i )
			{
				LeaderboardEntry entry = list[i];
				
				mWinLeaderboardItems[i].GetComponent<LeaderboardItem>().setLeaderboardEntry( entry, isWins );
			}
			
			mWinLeaderboardItems[count].GetComponent<LeaderboardItem>().setLeaderboardEntry( mMyTopleaderboardEntry, isWins );
		}
		else
		{
			for( int count = list.Count, i = 0; i < count; ++i )
			{
				LeaderboardEntry entry = list[i];		
				
				mWinLeaderboardItems[i].GetComponent<LeaderboardItem>().setLeaderboardEntry( entry, isWins );
			}
		}
		mLoader.SetActive( false );
	}

	/// <summary>
	/// Resets all list items.
	/// </summary>
	private void resetAllListItems()
	{
		for( int count = mLevelLeaderboardItems.Count, i = 0; i < count; ++i )
		{
			mLevelLeaderboardItems[i].GetComponent<LeaderboardItem>().reset();
			mLevelLeaderboardItems[i].SetActive( false );
		}
	}


}
