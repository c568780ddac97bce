using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This class contains a player in the game and their properties with respect to the game 
/// </summary>
public class Player
{

	public string mName = string.Empty;
	public string mAvURL = string.Empty;
	public long mScore;
	public string mServerId = "1a2bcd";
	public List<int> mLockedDiceValues = new List<int>();
	public List<int> mFreeDiceValues = new List<int>();

	public List<GameObject> mFreeDiceGos = new List<GameObject>();
	public List<GameObject> mLockedDiceGos = new List<GameObject>();

	public int mLastYahtzeeScore = -1;
	public int mPrvsYahtzeeScore = -1;

	public bool mIs1sSelected;
	public bool mIs2sSelected;
	public bool mIs3sSelected;
	public bool mIs4sSelected;
	public bool mIs5sSelected;
	public bool mIs6sSelected;
	public bool mIsSumSelected;
	public bool mIsBonusSelected;
	public bool mIs3KindSelected;
	public bool mIs4KindSelected;
	public bool mIsFullHouseSelected;
	public bool mIsSmallStraightSelected;
	public bool mIsLargeStraightSelected;
	public bool mIsChanceSelected;
	public bool mIsYahtzeeSelected;
	public bool mIsSumApplied;
	public GameObject mProfileUI;
	public Texture2D[] mGuestTextures;

	public long mCoins;
	public int mLevel;

	/// <summary>
	/// Ons the lock dice.
	/// </summary>
	/// <param name="dice">Dice.</param>
	public void onLockDice( Dice dice )
	{
		mLockedDiceValues.Add( dice.mFaceValue );
	}

	/// <summary>
	/// Raises the UN lock dice event.
	/// </summary>
	/// <param name="dice">Dice.</param>
	public void onUnLockDice( Dice dice )
	{
		mLockedDiceValues.Remove( dice.mFaceValue );
	}

	/// <summary>
	/// Ons the lock dice.
	/// </summary>
	/// <param name="dice">Dice.</param>
	public void onLockDice( GameObject dice )
	{
		mLockedDiceGos.Add( dice );
	}
	
	/// <summary>
	/// Raises the UN lock dice event.
	/// </summary>
	/// <param name="dice">Dice.</param>
	public void onUnLockDice( GameObject dice )
	{
		mLockedDiceGos.Remove( dice );
	}

	/// <summary>
	/// Locks the dice values that matches the dice that has been rolled
	/// </summary>
	/// <param name="val">Value.</param>
	public void lockDice( int val )
	{
		List<GameObject> dice = mFreeDiceGos.FindAll( (GameObject c) =>{
		
			return c.GetComponent<Dice>().mFaceValue == val;
		});

		Debug.Log( "here: " + dice.Count );
		for( int i = 0; i < dice.Count; ++i )
		{
			GameObject d = dice[i];
			d.GetComponent<Dice>().setSelected( true );
			Debug.Log( "here" );
		}
	}

	/// <summary>
	/// Gets the dice values.
	/// </summary>
	/// <returns>The dice values.</returns>
	public List<int> getDiceValues()
	{
		List<int> values = new List<int>();


		values.AddRange( mFreeDiceValues );

		if( mLockedDiceValues.Count > 0 )
		{
			values.AddRange( mLockedDiceValues );				
		}

		return values;
	}

	/// <summary>
	/// Gets the dice values EX.
	/// </summary>
	/// <returns>The dice values EX.</returns>
	public List<int> getDiceValuesEx()
	{
		List<int> values = new List<int>();
		List<GameObject> dicegos = new List<GameObject>();

		dicegos.AddRange( mFreeDiceGos );
		
		if( mLockedDiceGos.Count > 0 )
		{
			dicegos.AddRange( mLockedDiceGos );		
		}

		for( int i = 0; i < dicegos.Count; ++i )
		{
			values.Add(  dicegos[i].GetComponent<Dice>().mFaceValue );
		}

		return values;
	}

	/// <summary>
	/// Clears the values.
	/// </summary>
	public void clearValues()
	{
		mLockedDiceValues.Clear();
		mFreeDiceValues.Clear();
		mFreeDiceGos.Clear();
		mLockedDiceGos.Clear();
	}

	/// <summary>
	/// Dumps the dice.
	/// </summary>
	public void dumpDice()
	{
		string val = string.Empty;
		List<int> dice = mFreeDiceValues;

		for( int i = 0; i < dice.Count; ++i )
		{
			val += dice[i] + ", ";
		}

		Debug.Log( val );
	}

	/// <summary>
	/// Sets the yahtzee prob checked.
	/// </summary>
	/// <param name="prob">Prob.</param>
	public void setYahtzeeProbChecked( Constants.YAHTZEE_PROBS prob )
	{
		switch( prob )
		{
		case Constants.YAHTZEE_PROBS.Ones:
			mIs1sSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.Twos:
			mIs2sSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.Threes:
			mIs3sSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.Fours:
			mIs4sSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.Fives:
			mIs5sSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.Sixes:
			mIs6sSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.Sum:
			mIsSumSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.Bonus:
			mIsBonusSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.ThreeOfAKind:
			mIs3KindSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.FourOfAKind:
			mIs4KindSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.FullHouse:
			mIsFullHouseSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.SmallStraight:
			mIsSmallStraightSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.LargeStraight:
			mIsLargeStraightSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.Chance:
			mIsChanceSelected = true;
			break;
			
		case Constants.YAHTZEE_PROBS.Yahtzee:
			mIsYahtzeeSelected = true;
			break;
		
		}
	}

	/// <summary>
	/// Determines whether this instance can apply sum.
	/// </summary>
	/// <returns><c>true</c> if this instance can apply sum; otherwise, <c>false</c>.</returns>
	public bool canApplySum()
	{
		return ( mIs1sSelected && mIs2sSelected && mIs3sSelected && mIs4sSelected && mIs5sSelected && mIs6sSelected );
	}

	/// <summary>
	/// Sets the score.
	/// </summary>
	/// <param name="score">Score.</param>
	public void setScore( int score )
	{
		mScore += score;
	}

	/// <summary>
	/// Determines whether this instance is scored specified num.
	/// </summary>
	/// <returns><c>true</c> if this instance is scored the specified num; otherwise, <c>false</c>.</returns>
	/// <param name="num">Number.</param>
	public bool isScored( int num )
	{
		bool isScore = false;
		switch( num )
		{
		case 1:
			isScore = mIs1sSelected;
			break;
	
		case 2:
			isScore = mIs2sSelected;
			break;

		case 3:
			isScore = mIs3sSelected;
			break;

		case 4:
			isScore = mIs4sSelected;
			break;

		case 5:
			isScore = mIs5sSelected;
			break;

		case 6:
			isScore = mIs6sSelected;
			break;
		
		}

		return isScore;
	}

	/// <summary>
	/// Loads the local profile picture.
	/// </summary>
	/// <param name="profId">Prof identifier.</param>
	public void loadLocalProfilePic( int profId )
	{
		Texture texture = Resources.Load<Texture>( "ProfilePage/avatars/"+( profId+1 ) );			
		mProfileUI.GetComponent<RawImage>().texture = texture;
	}

	/// <summary>
	/// Loads the user profile pic.
	/// </summary>
	/// <returns>The user profile pic.</returns>
	/// <param name="url">URL.</param>
	public IEnumerator loadUserProfilePic( string url )
	{
		if( ! string.IsNullOrEmpty( url ) )
		{
			WWW www = new WWW( url );
			yield return www;

			Texture2D texture = www.texture;
			if( texture != null && texture.width > 8 )
			{
				mProfileUI.GetComponent<RawImage>().texture = texture;
			}
			else
			{
				mProfileUI.GetComponent<RawImage>().texture = mGuestTextures[ Random.Range(0, mGuestTextures.Length ) ];
			}
			www.Dispose();
		}
		else
		{
			mProfileUI.GetComponent<RawImage>().texture = mGuestTextures[ Random.Range(0, mGuestTextures.Length ) ];
		}

	}

	/// <summary>
	/// Resets for new game.
	/// </summary>
	public void resetForNewGame()
	{
		mScore = 0;
		mIs1sSelected = false;
		mIs2sSelected = false;
		mIs3sSelected = false;
		mIs4sSelected = false;
		mIs5sSelected = false;
		mIs6sSelected = false;
		mIsSumSelected = false;
		mIsBonusSelected = false;
		mIs3KindSelected = false;
		mIs4KindSelected = false;
		mIsFullHouseSelected = false;
		mIsSmallStraightSelected = false;
		mIsLargeStraightSelected = false;
		mIsChanceSelected = false;
		mIsYahtzeeSelected = false;
		mLastYahtzeeScore = -1;
		mPrvsYahtzeeScore = -1;
		mIsSumApplied = false;
		
		mFreeDiceGos.Clear();
		mLockedDiceGos.Clear();
		mLockedDiceValues.Clear();
		mFreeDiceValues.Clear();
	}
}
