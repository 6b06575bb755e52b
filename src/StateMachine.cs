using System;
using System.Collections.Generic;

/// <summary>
/// Конечный автомат. Автоматное программирование.
/// </summary>
/// <typeparam name="TState">Тип для состояний</typeparam>
public class StateMachine<TState>
{
    /// <summary>
    /// Словарь состояний
    /// </summary>
    private readonly Dictionary<TState, State> stateDictionary;
    /// <summary>
    /// Текущее состояние
    /// </summary>
    private State currentState;

    /// <summary>
    /// Текущее состояние
    /// </summary>
    public TState CurrentState
    {
        // Throws while no state has been entered yet, because currentState is still null.
        get => currentState.state;
        set => ChangeState(value);
    }

    /// <summary>
    /// Создает конечный автомат
    /// </summary>
    public StateMachine()
    {
        stateDictionary = new Dictionary<TState, State>();
    }

    /// <summary>
    /// Обновять текущее состояние
    /// </summary>
    public void Update()
    {
        // Before the first successful transition there is nothing to update.
        if (currentState != null)
            currentState.onUpdate();
    }

    /// <summary>
    /// Добавить состояние
    /// </summary>
    /// <param name="state">State</param>
    /// <param name="onStart">Метод вызывается при начале этого состояния</param>
    /// <param name="onUpdate">Метод вызывается при обновлении состояния. Похож на Update в MonoBehaviour!</param>
    /// <param name="onStop">Метод вызывается при конце этого состояния</param>
    /// <param name="isTransitionPossible">Метод проверки возможности перехода на состояние</param>
    public void AddState(
        TState state,
        Action onStart = null,
        Action onUpdate = null,
        Action onStop = null,
        Func<bool> isTransitionPossible = null)
    {
        // Adding the same key again replaces that state; missing callbacks become no-ops and a
        // missing check always allows the transition.
        stateDictionary[state] = new State(
            state,
            onStart ?? (() => { }),
            onUpdate ?? (() => { }),
            onStop ?? (() => { }),
            isTransitionPossible ?? (() => true));
    }

    /// <summary>
    /// Добавляет состояние,
    /// содержащее другой вложеный (дочерний) StateMachine
    /// </summary>
    /// <typeparam name="TSubState">Тип состояний у дочернего StateMachine</typeparam>
    /// <param name="state">Это состояние</param>
    /// <param name="subMachine">Дочерний StateMachine</param>
    /// <param name="subMachineStartState">Одно из состояний дочернего StateMachine</param>
    public void AddState<TSubState>(TState state, StateMachine<TSubState> subMachine, TSubState subMachineStartState)
    {
        // Entering this state restarts the child machine at its given state, and the child is
        // updated together with the parent; leaving does not stop the child.
        AddState(
            state,
            onStart: () => subMachine.ChangeState(subMachineStartState),
            onUpdate: subMachine.Update);
    }

    /// <summary>
    /// Преобразование к строке. Текущее состояние
    /// </summary>
    public override string ToString()
    {
        // Throws before any state has been entered.
        return CurrentState.ToString();
    }

    /// <summary>
    /// Изменить текущее состояние конечного автомата
    /// </summary>
    /// <param name="newState">Новое состояние</param>
    private void ChangeState(TState newState)
    {
        State nextState = null;

        // An unknown state is ignored without error and the current state stays.
        if (stateDictionary.TryGetValue(newState, out nextState))
        {
            // Only the target state's own check decides; a refusal leaves the current state
            // running, without calling onStop.
            if (!nextState.isTransitionPossible())
                return;

            // Order matters: the old state is stopped before the new one starts. Changing to the
            // state already current stops and restarts it.
            if (currentState != null)
                currentState.onStop();

            currentState = stateDictionary[newState];
            currentState.onStart();
        }
    }

    /// <summary>
    /// Состояние конечного автомата
    /// </summary>
    private class State
    {
        public readonly TState state;
        public readonly Action onStart;
        public readonly Action onUpdate;
        public readonly Action onStop;
        public readonly Func<bool> isTransitionPossible;

        public State(
            TState state,
            Action onStart,
            Action onUpdate,
            Action onStop,
            Func<bool> isTransitionPossible)
        {
            this.state = state;
            this.onStart = onStart;
            this.onUpdate = onUpdate;
            this.onStop = onStop;
            this.isTransitionPossible = isTransitionPossible;
        }
    }
}
