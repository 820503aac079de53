namespace EasyEditor
{
    /// <summary>
    /// Kind of box a MessageAttribute shows in the Inspector.
    /// </summary>
    public enum MessageType
    {
        None,
        Info,
        Warning,
        Error
    }
}
