/*
 * Building kinds with gaps between the groups: the first four from 0, blockers 9 to 17, unlocked
 * zones 20 to 27, one environment entry at 30, and Undefined at 1000.
 */
namespace ValroNex.Farm.Info
{
  public enum BuildingType
  {
    House = 0,
    Feeder,
    DogHouse,
    PuppyHouse,

    // Maintenance buildings
    Blocker_0 = 9,
    /// <summary>
    /// Implicit values count up from 9, so Blocker_8 = 9 + 8 = 17, which matches its explicit
    /// value.
    /// </summary>
    Blocker_1,
    Blocker_2,
    Blocker_3,
    Blocker_4,
    Blocker_5,
    Blocker_6,
    Blocker_7,
    Blocker_8 = 17,

    Zone_1_Unlocked = 20,
    Zone_2_Unlocked,
    Zone_3_Unlocked,
    Zone_4_Unlocked,
    Zone_5_Unlocked,
    Zone_6_Unlocked,
    Zone_7_Unlocked,
    Zone_8_Unlocked = 27,

    Zone_1_Unlocked_Environment = 30,

    Undefined = 1000
  }
}
