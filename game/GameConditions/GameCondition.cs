/*
 * Declares a serializable parameter-and-outcome pair and a set of condition types that all derive
 * from GameCondition.
 */
using UnityEngine;
using System;

/// <summary>
/// Serializable so Unity can store the string parameter and boolean outcome on objects that hold
/// it.
/// </summary>
[Serializable]
public class GameConditionResult
{
	public string param = string.Empty;
	public bool result = false;
}

namespace GameConditions
{
	public class GameConditionDie : GameCondition
	{
		/// <summary>
		/// Turns off the inherited _cacheResults flag; the same line appears in each constructor
		/// below.
		/// </summary>
		public GameConditionDie() {this._cacheResults = false;}
		/// <summary>
		/// Several conditions hold a Soldier in _target; it is private, so only the class's own
		/// code can set it.
		/// </summary>
		Soldier _target;

	}

	public class GameConditionUnreachableBozo : GameCondition
	{
		public GameConditionUnreachableBozo() {this._cacheResults = false;}
		Soldier _target;

	}

	public class GameConditionReachableBozo : GameCondition
	{
		public GameConditionReachableBozo() {this._cacheResults = false;}
		Soldier _target;

	}

	public class GameConditionForever : GameCondition
	{
		public GameConditionForever() {this._cacheResults = false;}
	}

	public class GameConditionIsRandomlyTrue : GameCondition
	{
		public GameConditionIsRandomlyTrue() {this._cacheResults = false;}
	}

	public class GameConditionIsRandomlyTrueBozo : GameCondition
	{
		public GameConditionIsRandomlyTrueBozo() {this._cacheResults = false;}
		Soldier _target;

	}

	public class GameConditionBossFight : GameCondition
	{
		public GameConditionBossFight() {this._cacheResults = false;}
	}

	public class GameConditionFewPeopleAlive : GameCondition
	{
		public GameConditionFewPeopleAlive() {this._cacheResults = false;}
	}
	public class GameConditionManyPeopleAlive : GameCondition
	{
		public GameConditionManyPeopleAlive() {this._cacheResults = false;}
	}

	/// <summary>
	/// These three declare no constructor, so _cacheResults keeps whatever value GameCondition
	/// gives it.
	/// </summary>
	public class GameConditionTargetCountLessThan : GameCondition {}
	public class GameConditionTargetCountGreaterThanOrEqual : GameCondition {}

	public class GameConditionTargetHPPercentLessThan : GameCondition {}
}
