namespace ValroNex.Farm.MapObjects.Animals
{
  public enum AnimalBehaviour
  {
    None = -1,

    Static = 0,
    Moving = 1,
    Interaction = 2,
    Happy = 3,

    Unhappy = 4,
    Tap = 5,
    Running = 6,

    /// <summary>
    /// Tutorial behaviour. Tutorial animal assigned animal behaviour will be overridden.
    /// </summary>
    Tutorial = 9,

    Eating = 10,

    Playing = 11,

    Caressing = 12,

    Look = 13,

    Custom = 14,

    EvolutionStart = 20,
    EvolutionEnd = 21,

    Sleep = 22,
    Awakening = 23,
    AwakeningByPlayer = 24
  }
}
