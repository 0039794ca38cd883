namespace Talsatec.Scanning.Access2Text
{
    /// <summary>
    /// Kind of scan a request asks for; the listener parses it by name from the first field of
    /// AddToQueue.
    /// </summary>
    public enum ScanInstructionType
    {
        Paper,
        Screen,
        Mouse
    }
}
