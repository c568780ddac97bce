using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class manages the list item in the leaderboard scene
/// </summary>
public class LeaderboardItem : MonoBehaviour {

	public Text number;
	public RawImage avatar;
	public Text name;
	public Text level;
	public Text coins;
	public Image highlight;
	public Image numHighlight;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Sets the leaderboard entry.
	/// </summary>
	/// <param name="entry">Entry.</param>
	public void setLeaderboardEntry( LeaderboardEntry entry, bool isWins )
	{


		if( isWins == true )
		{
			coins.text = "WINS " + entry.StatValue;
			
			entry.fetchLevels( (string levels)=>{
				
				level.text = levels;
			} );
			
		}
		else
		{
			level.text = "LEVEL " + entry.StatValue;
			
			entry.fetchWins( (string wins)=>{
				
				coins.text = wins;
			} );
		}
		this.transform.gameObject.SetActive( true );

		this.StartCoroutine( entry.getAvatar( (Texture2D texture)=>{
			
			avatar.texture = texture;
			avatar.gameObject.SetActive( true );
		} ) );

		number.text = "#" + entry.Position;
		name.text = entry.DisplayName;
		
		
		if( string.Compare( PlayFabManager.instance.playFabID, entry.PlayFabId ) == 0 )
		{
			highlight.gameObject.SetActive( true );
		}
		else
		{
			highlight.gameObject.SetActive( false );
		}

	}

	public void reset()
	{
		coins.text = "WINS 00";
		
		level.text = "LEVEL 00";
		
		avatar.gameObject.SetActive( false );
		
		name.text = string.Empty;
	}

	/// <summary>
	/// Highlights if local.
	/// </summary>
	private void highlightIfLocal()
	{
		
	}
}
