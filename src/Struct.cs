/// <summary>
/// Immutable pair and triple value types whose readonly fields are set once by the constructor.
/// </summary>
public struct Pair<T0, T1>
{
    public readonly T0 First;
    public readonly T1 Second;
    public Pair(T0 v0, T1 v1)
    {
        this.First = v0;
        this.Second = v1;
    }
}

public struct Triple<T0, T1, T2>
{
    public readonly T0 First;
    public readonly T1 Second;
    public readonly T2 Third;
    public Triple(T0 v0, T1 v1, T2 v2)
    {
        this.First = v0;
        this.Second = v1;
        this.Third = v2;
    }
}
