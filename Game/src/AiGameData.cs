/*
 * Holds one AI turn as up to three dice rolls, the dice locked after each roll, and a set of
 * single scoring fields. Callers use 1-based indices 1 to 3 to reach the matching lists. Every int
 * field starts at -1.
 */
using System.Collections.Generic;

public class AiGameData
{
	public List<int> Roll1Values = new List<int> ();
	public List<int> Roll2Values = new List<int> ();
	public List<int> Roll3Values = new List<int> ();

	public List<int> Lock1Values = new List<int>();
	public List<int> Lock2Values = new List<int>();
	public List<int> Lock3Values = new List<int>();

	public List<int> DeselctValues = new List<int>();


	public  int mSelectedYahtzee = -1;
	public int mYahtzeeValue = -1;
	public int mSum = -1;
	public int mBonus = -1;
	public int mYahtzeeBonus = -1;


	/// <summary>
	/// Counts how many of the three roll lists hold any values, giving 0 to 3. It does not check
	/// that the rolls were filled in order: with only Roll3Values filled, the result is still 1.
	/// </summary>
	public int getRollCount()
	{
		int val = 0;

		if (Roll1Values.Count > 0) {
		
			val++;
		}

		if (Roll2Values.Count > 0) {

			val++;
		}

		if (Roll3Values.Count > 0) {

			val++;
		}

		return val;
	}

	/// <summary>
	/// Returns the stored list itself, not a copy, so adding to the result changes this object. An
	/// index outside 1 to 3 returns a new empty list that is not stored.
	/// </summary>
	public  List<int> getRollValues(int index)
	{
		List<int> rollVals = new List<int>();
		switch (index) 
		{
			case 1: rollVals = Roll1Values;
				break;
			case 2: rollVals = Roll2Values;
				break;
			case 3: rollVals = Roll3Values;
				break;
		}

		return rollVals;
	}

	/// <summary>
	/// Uses the same index rule as getRollValues: 1 to 3 give the live lock lists, and any other
	/// index gives a detached empty list.
	/// </summary>
	public  List<int> getLockValues(int index)
	{
		List<int> lockVals = new List<int>();
		switch (index) 
		{
		    case 1: lockVals = Lock1Values;
				break;
		    case 2: lockVals = Lock2Values;
				break;
		    case 3: lockVals = Lock3Values;
				break;
		}

		return lockVals;
	}
}
