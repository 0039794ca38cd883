namespace Talsatec
{
    /// <summary>
    /// The logging calls of the shared Talsatec code, handed on to RalveVex's ErrorHandler.
    /// </summary>
    public static class ErrorHandlerCommon
    {
        public static void LogError(System.Exception e)
        {
            RalveVex.ErrorHandler.LogError(e);
        }

        public static void LogWarning(string message)
        {
            RalveVex.ErrorHandler.LogInfo("[WRN] " + message);
        }

        public static void LogWarning(System.Exception e)
        {
            RalveVex.ErrorHandler.LogInfo("[WRN] " + e);
        }

        public static void LogInfo(string message)
        {
            RalveVex.ErrorHandler.LogInfo(message);
        }
    }
}
