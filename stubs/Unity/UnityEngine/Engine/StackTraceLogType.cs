// Stand-in for Unity's StackTraceLogType (headless engine stand-in): how much stack trace a log type carries.
namespace UnityEngine
{
    public enum StackTraceLogType
    {
        None = 0,
        ScriptOnly = 1,
        Full = 2
    }
}
