/*
 * Raises UnityEvents as the Animator's layer 0 changes state, treating the destination state as
 * current during a transition. Each frame, Update compares the full path hash it reads with the
 * stored one. On a switch it fires end, change and start, in that order. It also fires end once
 * when a non-looping state finishes. ShouldReact filters every event by the optional name list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

[RequireComponent(typeof(Animator))]
public sealed class AnimatorEvents : MonoBehaviour
{
    [SerializeField] private UnityEvent onAnimationStart;
    [SerializeField] private UnityEvent onAnimationChange;
    [SerializeField] private UnityEvent onAnimationEnd;
    /// <summary>
    /// When false, every state raises events and the list is ignored. When true, only states whose
    /// short name is listed do, so an empty list silences all events.
    /// </summary>
    [SerializeField] private bool shortReactingList;
    [SerializeField] private List<string> animationsReactingList = new();
    private Animator _animator;
    private AnimatorStateInfo _currentState;
    private bool _hasCurrentState;
    /// <summary>
    /// Marks that end already fired for the current state, so leaving a finished clip does not fire
    /// end again.
    /// </summary>
    private bool _animationEnded;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if (!_animator.isActiveAndEnabled)
        {
            return;
        }

        bool isInTransition = _animator.IsInTransition(0);

        // Reading the next state makes a switch fire when the blend begins, not when it completes.
        AnimatorStateInfo newState = isInTransition
            ? _animator.GetNextAnimatorStateInfo(0)
            : _animator.GetCurrentAnimatorStateInfo(0);

        // The first state seen only fires start, because there is no earlier state to end.
        if (!_hasCurrentState)
        {
            _currentState = newState;
            _hasCurrentState = true;

            if (ShouldReact(newState))
            {
                onAnimationStart?.Invoke();
            }

            return;
        }

        if (newState.fullPathHash != _currentState.fullPathHash)
        {
            bool wasReacting = ShouldReact(_currentState);
            bool isReacting = ShouldReact(newState);

            if (!_animationEnded && wasReacting)
            {
                onAnimationEnd?.Invoke();
            }

            if (wasReacting || isReacting)
            {
                onAnimationChange?.Invoke();
            }

            if (isReacting)
            {
                onAnimationStart?.Invoke();
            }

            _currentState = newState;
            _animationEnded = false;
        }

        // Example: a non-looping state at normalizedTime 1.02, outside a transition, fires end and
        // sets the flag, so its later switch skips a second end.
        if (!isInTransition
            && !_animationEnded
            && !newState.loop
            && newState.normalizedTime >= 1f)
        {
            if (ShouldReact(newState))
            {
                onAnimationEnd?.Invoke();
            }

            _animationEnded = true;
        }
    }


    private bool ShouldReact(AnimatorStateInfo state)
    {
        if (!shortReactingList)
        {
            return true;
        }

        foreach (string animationName in animationsReactingList)
        {
            // Names are hashed on every call. Matching by short name ignores the sub-state machine
            // path.
            if (state.shortNameHash == Animator.StringToHash(animationName))
            {
                return true;
            }
        }

        return false;
    }
}
