namespace GameConditions
{
	/// <summary>Base of the game conditions; a condition's result is cached unless it turns that off.</summary>
	public class GameCondition
	{
		protected bool _cacheResults = true;
	}
}
