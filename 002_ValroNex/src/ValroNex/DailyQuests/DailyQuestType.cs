/*
 * Daily quest kinds, with None at 0 and explicit values 1 to 21. There are 21 members besides
 * None, against 20 in DailyQuestEvent, so the two enums are not one-to-one; for example, LoseHeart
 * is 20 here but 19 there.
 */
namespace ValroNex.DailyQuests
{
  public enum DailyQuestType
  {
    None = 0,
    WinMatch3Level = 1,
    CollectRandomChips = 2,
    UpgradeAnimals = 3,
    UpgradeAnimalsFully = 4,
    UpgradeDecorations = 5,
    FeedAnimals = 6,
    PlayWithAnimals = 7,
    BuyAnimals = 8,
    UnlockTerritory = 9,
    CreateButterfly = 10,
    CreateLineBonus = 11,
    CreateAOEBomb = 12,
    CreateColorBomb = 13,
    MatchTwoColorBombs = 14,
    BonusCombo = 15,
    UseBooster = 16,
    UseAnyBooster = 17,
    BreakGrassTile = 18,
    GatherHearts = 19,
    LoseHeart = 20,
    ActivateBonus = 21,
  }
}
