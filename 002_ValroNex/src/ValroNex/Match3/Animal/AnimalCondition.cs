/*
 * Every condition an animal animation can show in a match, grouped by trigger: idle and static,
 * fear and tap, cascades, swaps and hints, each bonus explosion, final cascade phases, double
 * color bombs, and start-up thorns.
 */
namespace ValroNex.Match3.Animal
{
	//Do not change order
	public enum AnimalCondition
	{
		/// <summary>
		/// Values are implicit from zero, so None is 0, Fear is 2 and StartUpLastBreak is 35;
		/// inserting a member shifts every later number.
		/// </summary>
		None,
		Static,

		Fear,
		Tap,

		MediumCascade,
		LargeCascade,

		FinalCascade,

		Swap,
		Hint,
		GoalComplete,
		Continue,

		SeekerActivation,
		SeekerExplosion,
		
		LineExplosion,
		BombStage1Explosion,
		BombStage2Explosion,
		
		ColorBombActivation,
		ColorBombExplosion,

		BonusCombination,
		
		SeekerWithBonusActivation,
		SeekerWithBonusExplosion,
		
		FinalCascadeCenter,
		FinalCascadeLeft,
		FinalCascadeRight,
		FinalCascadeDropOff,
		
		TwoColorBombs,
		TwoColorBombsBegin,
		TwoColorBombsLanding,
		TwoColorBombsJump,
		TwoColorBombsEnd,
		
		StartUpThornsLaunchStatic,
		StartUpThornsBaseStatic,
		StartUpThornsFreeStatic,
		
		StartUpFirstBreak,
		StartUpNormalBreak,
		StartUpLastBreak
	}
}
