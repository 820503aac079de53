namespace EasyEditor
{
    /// <summary>
    /// Where an ImageAttribute draws its image in the Inspector (spelled as the attribute uses it).
    /// </summary>
    public enum ImageAlignement
    {
        Left,
        Center,
        Right
    }
}
