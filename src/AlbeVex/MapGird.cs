using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// One floor cell of a grid-built room. It sits at the cell's centre on the floor (y = 0);
    /// monsters are placed on it and walls or crates are put half a unit above it.
    /// </summary>
    public class MapGird : MonoBehaviour
    {
        /// <summary>Cell column, along world X.</summary>
        public int x;
        /// <summary>Cell row, along world Z.</summary>
        public int y;
    }
}
