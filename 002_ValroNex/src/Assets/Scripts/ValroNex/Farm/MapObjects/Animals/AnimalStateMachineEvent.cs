/*
 * Events fed to the animal state machine, grouped by selection, movement, phrases, zoom,
 * interactions, evolution, happiness, sleep and awakening. Values are implicit, so inserting a
 * member shifts the numbers of every later member.
 */
namespace ValroNex.Farm.MapObjects.Animals
{
  public enum AnimalStateMachineEvent
  {
    SelectAnimal,
    DeselectAnimal,

    SetRunToPosition,
    SetMoveToPosition,
    SuspendMoving,
    ReachPosition,

    SetPhraseToSay,
    CompletePhrase,
    CanNotSayPhrase,

    StartZoomIn,
    StartZoomOut,
    CompleteZoomOut,

    StartInteractions,
    CompleteInteractions,

    StartInteraction,
    CompleteInteraction,

    StartEvolution,
    CompleteEvolution,

    StartHappiness,
    CompleteHappiness,

    StartSleeping,
    
    StartAwakening,
    CompleteAwakening
  }
}
