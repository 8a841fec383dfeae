/*
 * Register first removes any candidate with the same token (compared with Equals) and appends the
 * new one. Unregister removes by token and refreshes only if something went. Refresh scans the
 * list for the winner. The processor remembers the last value it reported and calls back only when
 * the winner's value differs from it under the default equality comparer.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps value candidates keyed by token; the candidate with the highest order gives the value
/// (the latest registered wins a tie), and the callback runs whenever that value changes.
/// </summary>
public class OrderedValueProcessor<T>
{
    public interface ICandidate
    {
        object Token { get; }
        int Order { get; }
        T Value { get; }
    }

    public class ValueCandidate : ICandidate
    {
        public object Token { get; }
        public int Order { get; }
        public T Value { get; }

        public ValueCandidate(object token, int order, T value)
        {
            Token = token;
            Order = order;
            Value = value;
        }
    }

    private readonly List<ICandidate> candidates = new List<ICandidate>();
    private readonly Action<T> onValueChanged;
    private bool hasValue;
    private T current;

    public OrderedValueProcessor(Action<T> onValueChanged)
    {
        this.onValueChanged = onValueChanged;
    }

    public void Register(ICandidate candidate)
    {
        // Registering a token again moves it to the end of the list, so it now wins ties against
        // candidates with the same order.
        candidates.RemoveAll(c => Equals(c.Token, candidate.Token));
        candidates.Add(candidate);
        Refresh();
    }

    public void Unregister(object token)
    {
        if (candidates.RemoveAll(c => Equals(c.Token, token)) > 0)
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        ICandidate winner = null;
        foreach (ICandidate candidate in candidates)
        {
            // The >= lets later entries win ties. Orders 1, 3, 3 from A, B, C give C.
            if (winner == null || candidate.Order >= winner.Order)
            {
                winner = candidate;
            }
        }
        if (winner == null)
        {
            // Once the list is empty, the last value stays current and no callback runs.
            return;
        }
        if (!hasValue || !EqualityComparer<T>.Default.Equals(current, winner.Value))
        {
            hasValue = true;
            current = winner.Value;
            onValueChanged?.Invoke(current);
        }
    }
}
