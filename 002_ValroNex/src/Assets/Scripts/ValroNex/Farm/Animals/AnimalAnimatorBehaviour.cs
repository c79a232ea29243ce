/*
 * One behaviour run by an animal animator. It is entered, either instantly or not, and then either
 * exited with a completion callback or killed. It reports whether it is complete, takes settable
 * start, complete and kill callbacks, and receives notices when states are entered, exited and
 * finished.
 */
using System;

using ValroNex.Farm.MapObjects.Animals;

namespace ValroNex.Farm.Animals
{
	public interface AnimalAnimatorBehaviour
	{
		AnimalAnimator Animator { get; set; }

    Action OnStarted { get; set; }
    Action OnComplete { get; set; }
    Action OnKill { get; set; }

    AnimalBehaviour Type { get; set; }

    bool IsComplete { get; }

    void Enter( bool instantly );
    void Exit( Action onComplete );

    void Kill();

    // Handled states

    void OnStateEntered( AnimalAnimatorState state );
    void OnStateExited( AnimalAnimatorState state );
    void OnStateFinished( AnimalAnimatorState state );
	}
}
