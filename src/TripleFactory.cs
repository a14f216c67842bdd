/// <summary>
/// Builds a Triple from three values, letting the compiler infer the type arguments.
/// </summary>
public static class TripleFactory
{
    public static Triple<T1, T2, T3> Create<T1, T2, T3>(T1 result1, T2 result2, T3 result3)
    {
        return new Triple<T1, T2, T3>(result1, result2, result3);
    }
}
