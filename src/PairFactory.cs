/// <summary>
/// Builds a Pair from two values, letting the compiler infer the type arguments.
/// </summary>
public static class PairFactory
{
    public static Pair<T1, T2> Create<T1, T2>(T1 result1, T2 result2)
    {
        return new Pair<T1, T2>(result1, result2);
    }
}
