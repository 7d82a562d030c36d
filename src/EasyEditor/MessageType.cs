namespace EasyEditor
{
    /// <summary>
    /// Kind of an inspector message box.
    /// </summary>
    public enum MessageType
    {
        None,
        Info,
        Warning,
        Error,
    }
}
