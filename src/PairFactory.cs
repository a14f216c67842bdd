/// <summary>
/// Builds a Pair, with the type arguments inferred from both values.
/// </summary>
public static class PairFactory
{
    public static Pair<T1, T2> Create<T1, T2>(T1 first, T2 second)
    {
        return new Pair<T1, T2>(first, second);
    }
}
