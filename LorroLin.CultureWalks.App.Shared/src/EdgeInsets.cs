using System.Diagnostics;

namespace LorroLin.CultureWalks.App
{
    /// <summary>A struct to represent the edge insets of the window.</summary>
    [DebuggerDisplay(@"Left = {Left}, Top = {Top}, Right = {Right}, Bottom = {Bottom}")]
    public struct EdgeInsets<T> where T : struct
    {
        /// <summary>
        /// The distance between the current view frame and its safe drawing area on the left side of its bounds.
        /// </summary>
        public T Left { get; set; }

        /// <summary>
        /// The distance between the current view frame and its safe drawing area on the top side of its bounds.
        /// </summary>
        public T Top { get; set; }

        /// <summary>
        /// The distance between the current view frame and its safe drawing area on the right side of its bounds.
        /// </summary>
        public T Right { get; set; }

        /// <summary>
        /// The distance between the current view frame and its safe drawing area on the bottom side of its bounds.
        /// </summary>
        public T Bottom { get; set; }
    }
}
