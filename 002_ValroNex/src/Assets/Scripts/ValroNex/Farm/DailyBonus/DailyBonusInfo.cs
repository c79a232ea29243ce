/*
 * Daily bonus availability and activity flags, hours left as a double, and a queue launch decision
 * taken from FarmViewEventGenerator.
 */
using ValroNex.Utils;
using UnityEngine;

namespace ValroNex.Farm.DailyBonus
{
  public interface DailyBonusInfo : FarmViewEventGenerator
  {
    bool DailyBonusAvailable { get; }
    bool DailyBonusActive { get; }
    
    double LeftHoursToAvailable { get; }
  }
}
