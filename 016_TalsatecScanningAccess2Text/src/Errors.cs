namespace Talsatec.Scanning.Access2Text
{
    /// <summary>
    /// Event IDs written with logged errors.
    /// </summary>
    public enum Errors
    {
        InitializeError1002 = 1002
    }
}
