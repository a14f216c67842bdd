/// <summary>
/// Immutable value pair. Both fields are fixed by the constructor.
/// </summary>
public struct Pair<T0, T1>
{
    public readonly T0 First;
    public readonly T1 Second;
    public Pair(T0 first, T1 second)
    {
        this.First = first;
        this.Second = second;
    }
}

/// <summary>
/// Immutable value triple, built the same way as Pair.
/// </summary>
public struct Triple<T0, T1, T2>
{
    public readonly T0 First;
    public readonly T1 Second;
    public readonly T2 Third;
    public Triple(T0 first, T1 second, T2 third)
    {
        this.First = first;
        this.Second = second;
        this.Third = third;
    }
}
