/*
 * Keeps a player's coin total locally, never below zero, and mirrors each change to PlayFab as a
 * virtual-currency add or subtract request. Every local change raises the static update event with
 * the old and new totals before the server call goes out, so listeners see it at once. The server
 * callbacks only log the outcome and never change the local total.
 */
using System;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

public class Currency {
	public static event Action<int,int> OnPlayerCoinsUpdatedEvent;
	private int _totalCoins;
	
	/// <summary>
	/// Raises the event with 0 as the old value. For example, new Currency(50) fires (0, 50), and a
	/// negative start is stored and reported as 0.
	/// </summary>
	public Currency(int initialCoins){
		totalCoins = initialCoins;
		if (OnPlayerCoinsUpdatedEvent != null) {
			OnPlayerCoinsUpdatedEvent (0, totalCoins);
		}
	}
	
	[HideInInspector]
	public int totalCoins {
		get { return _totalCoins; }
		// Clamps at zero. For example, 30 coins minus 50 leaves 0, not -20.
		private set {
			_totalCoins = value;
			if (_totalCoins < 0) {
				_totalCoins = 0; //Make sure the coins value doesn't get negative
			}
		}
	}
	
	//Methods to add and substract coins
	public void AddCoins(int amount) {
		int oldCoin = totalCoins;
		totalCoins += amount;
		if (OnPlayerCoinsUpdatedEvent != null) {
			OnPlayerCoinsUpdatedEvent (oldCoin, totalCoins);
		}
		// The request carries the amount exactly as passed in. It completes asynchronously through
		// the two logging callbacks.
		PlayFabClientAPI.AddUserVirtualCurrency(new AddUserVirtualCurrencyRequest{
			Amount = amount,
			VirtualCurrency = "CN"
		},AddCoinsSuccess, AddCoinsError);
	}
	private void AddCoinsError(PlayFabError error){
		Debug.Log ("Coins Updated Failed. Balance : " + error.ErrorMessage);
	}
	private void AddCoinsSuccess(ModifyUserVirtualCurrencyResult result){
		Debug.Log ("Coins Updated. Balance : " + result.Balance);
	}
	public void SubtractCoins(int amount) {
		int oldCoin = totalCoins;
		totalCoins -= amount;
		if (OnPlayerCoinsUpdatedEvent != null) {
			OnPlayerCoinsUpdatedEvent (oldCoin, totalCoins);
		}
		PlayFabClientAPI.SubtractUserVirtualCurrency(new SubtractUserVirtualCurrencyRequest{
			Amount = amount,
			VirtualCurrency = "CN"
		},SubtractCoinsSuccess, SubtractCoinsError);
	}
	private void SubtractCoinsError(PlayFabError error){
		Debug.Log ("Coins Updated Failed. Balance : " + error.ErrorMessage);
	}
	private void SubtractCoinsSuccess(ModifyUserVirtualCurrencyResult result){
		Debug.Log ("Coins Updated. Balance : " + result.Balance);
	}
	
}
