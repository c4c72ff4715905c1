/*
 * The game's log: any number of arguments, joined with spaces, handed on to UnityEngine.Debug.
 */
public static class Debug
{
    private static string Join(object[] args)
    {
        return args == null ? "null" : string.Join(" ", args);
    }

    public static void Log(params object[] args)
    {
        UnityEngine.Debug.Log(Join(args));
    }

    public static void LogWarning(params object[] args)
    {
        UnityEngine.Debug.LogWarning(Join(args));
    }

    public static void LogError(params object[] args)
    {
        UnityEngine.Debug.LogError(Join(args));
    }
}
