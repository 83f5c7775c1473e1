// Stand-in for UniRx (UniRx.Triggers.ObservableStateMachineTrigger): an animator state behaviour whose state
// callbacks are streams. The Animator stand-in plays no state machine, so they fire only when something calls
// OnStateEnter/OnStateUpdate.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    /// <summary>
    /// Only enter and update have streams here; UniRx also has exit, move, IK and state-machine
    /// ones.
    /// </summary>
    public class ObservableStateMachineTrigger : StateMachineBehaviour
    {
        public class OnStateInfo
        {
            public Animator Animator { get; private set; }
            public AnimatorStateInfo StateInfo { get; private set; }
            public int LayerIndex { get; private set; }

            public OnStateInfo(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            {
                Animator = animator;
                StateInfo = stateInfo;
                LayerIndex = layerIndex;
            }
        }

        Subject<OnStateInfo> onStateEnter;
        Subject<OnStateInfo> onStateUpdate;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (onStateEnter != null) onStateEnter.OnNext(new OnStateInfo(animator, stateInfo, layerIndex));
        }

        public IObservable<OnStateInfo> OnStateEnterAsObservable() => onStateEnter ?? (onStateEnter = new Subject<OnStateInfo>());

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (onStateUpdate != null) onStateUpdate.OnNext(new OnStateInfo(animator, stateInfo, layerIndex));
        }

        public IObservable<OnStateInfo> OnStateUpdateAsObservable() => onStateUpdate ?? (onStateUpdate = new Subject<OnStateInfo>());
    }
}
