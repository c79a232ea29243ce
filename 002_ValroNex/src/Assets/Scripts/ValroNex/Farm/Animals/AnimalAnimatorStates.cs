/*
 * Names animator states with explicit numbers grouped in ranges, so their values do not depend on
 * the order they are declared in. Statics run 10 to 17, movement 20 to 22, runs 100 to 102,
 * evolution 200 and 201, and sleep and awakening 300 to 311.
 */
namespace ValroNex.Farm.Animals
{
	public enum AnimalAnimatorState
	{
		// ! Warning : BlendState MUST BE FIRST
		BlendState = 0,
		
		Static1 = 10,
		Static2 = 11,
		Static3 = 12,
		Static4 = 13,
		Static5 = 14,
		Static6 = 15,
		Static7 = 16,
		Static8 = 17,

		MoveStart = 20,
		Move = 21,
		MoveEnd = 22,

		RunStart = 100,
		Run = 101,
		RunEnd = 102,
		
		/// <summary>
		/// The declaration order is not the numeric order: Happy through Look, 70 to 94, are
		/// declared after the run group, 100 to 102.
		/// </summary>
		Happy = 70,

		UnhappyStart = 80,
		Unhappy = 81,
		UnhappyEnd = 82,
		
		WrongInteraction = 85,
		
		Tap1 = 90,
		Tap2 = 91,
		Tap3 = 92,
		Tap4 = 93,
		
		Look = 94,

		EvolutionStart = 200,
		EvolutionEnd = 201,

		// Eat Behaviour
		Eating = 30,
		/// <summary>
		/// The eat, play and caress groups share one layout, starting from 30, 40 and 50: base,
		/// Blend +1, StaticIn +2, Static +3, Start +4, Active +5, End +6 and StaticOut +7. For
		/// example, PlayingActive = 40 + 5 = 45.
		/// </summary>
		EatingBlend = 31,

		EatingStaticIn = 32,
		EatingStatic = 33,

		EatingStart = 34,
		EatingActive = 35,
		EatingEnd = 36,

		EatingStaticOut = 37,

		// Play Behaviour
		Playing = 40,
		PlayingBlend = 41,
		
		PlayingStaticIn = 42,
		PlayingStatic = 43,

		PlayingStart = 44,
		PlayingActive = 45,
		PlayingEnd = 46,
		
		PlayingStaticOut = 47,

		// Caress Behaviour
    Caressing = 50,
    CaressingBlend = 51,
		
		CaressingStaticIn = 52,
		CaressingStatic = 53,
		
		CaressingStart = 54,
		CaressingActive = 55,
		CaressingEnd = 56,

		CaressingStaticOut = 57,
		
		// Sleep Behaviour
		SleepStart = 300,
		Sleep = 301,
		
		Awakening = 310,
		AwakeningByPlayer = 311
	}
}
