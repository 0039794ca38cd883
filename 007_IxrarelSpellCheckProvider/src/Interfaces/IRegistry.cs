namespace Ixrarel.SpellCheckProvider.Interfaces
{
    /// <summary>
    /// Reads one registry value; null when the key or value is absent.
    /// </summary>
    public interface IRegistry
    {
        object GetValue(string keyName, string valueName);
    }
}
