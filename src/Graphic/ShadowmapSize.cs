namespace LD27.Graphic
{
    /// <summary>
    /// Represents the size of a shadow map.
    /// </summary>
    public enum ShadowmapSize
    {
        /// <summary>
        /// The names give the sizes, and the values rise by one for each doubling.
        /// </summary>
        Size128 = 6,
        Size256 = 7,
        Size512 = 8,
        Size1024 = 9
    }
}
