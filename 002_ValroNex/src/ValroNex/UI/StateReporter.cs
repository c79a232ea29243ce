using System.Collections.Generic;
using UnityEngine;

public class StateReporter : StateMachineBehaviour
{
    public interface IStateEnterHandler
    {
        void OnStateEntered(int nameHash);
    }

    public interface IStateExitHandler
    {
        void OnStateExited(int nameHash);
    }

    public interface IStateFinishedHandler
    {
        void OnStateFinished(int nameHash);
    }

    private bool finished;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        finished = false;
        foreach (var handler in Handlers<IStateEnterHandler>(animator))
            handler.OnStateEntered(stateInfo.shortNameHash);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (finished || stateInfo.loop || stateInfo.normalizedTime < 1f)
            return;
        finished = true;
        foreach (var handler in Handlers<IStateFinishedHandler>(animator))
            handler.OnStateFinished(stateInfo.shortNameHash);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (var handler in Handlers<IStateExitHandler>(animator))
            handler.OnStateExited(stateInfo.shortNameHash);
    }

    private static List<T> Handlers<T>(Animator animator) where T : class
    {
        var result = new List<T>(animator.GetComponents<T>());
        var broadcaster = animator.GetComponent<StateReporterEventBroadcaster>();
        if (broadcaster != null)
            result.AddRange(broadcaster.GetHandlers<T>());
        return result;
    }
}

public class StateReporterEventBroadcaster : MonoBehaviour
{
    private readonly List<GameObject> targets = new List<GameObject>();

    public void AddObjectBroadcastTo(GameObject target)
    {
        if (!targets.Contains(target))
            targets.Add(target);
    }

    public IEnumerable<T> GetHandlers<T>() where T : class
    {
        targets.RemoveAll(x => x == null);
        foreach (var target in targets)
            foreach (var handler in target.GetComponents<T>())
                yield return handler;
    }
}
