/*
 * Gameplay events counted toward daily quests, with explicit values 1 to 20 and no member at 0.
 * The numbers differ from DailyQuestType for the same idea: AreaUnlocked is 16 here, but
 * UnlockTerritory is 9 there.
 */
namespace ValroNex.DailyQuests
{
  public enum DailyQuestEvent
  {
    Match3LevelWon = 1,
    ChipMatched = 2,
    DecorationUpgraded = 3,
    AnimalUpgraded = 4,
    AnimalUpgradedFull = 5,
    AnimalFeeded = 6,
    AnimalPlayedWith = 7,
    AnimalBought = 8,
    ButterflyCreated = 9,
    LineBonusCreated = 10,
    AOEBombCreated = 11,
    ColorBombCreated = 12,
    TwoColorBombsMatched = 13,
    Match3BonusesCombo = 14,
    BoosterUsed = 15,
    AreaUnlocked = 16,
    BreakGrassTile = 17,
    GatherHeart = 18,
    LoseHeart = 19,
    ActivateMatch3Bonus = 20,
  }
}
