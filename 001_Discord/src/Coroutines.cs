namespace Discord
{
    // Coroutine helpers, imported with `using static`.
    public static class Coroutines
    {
    }
}
