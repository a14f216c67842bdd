/// <summary>
/// Builds a Triple, with the type arguments inferred from the three values.
/// </summary>
public static class TripleFactory
{
    public static Triple<T1, T2, T3> Create<T1, T2, T3>(T1 first, T2 second, T3 third)
    {
        return new Triple<T1, T2, T3>(first, second, third);
    }
}
