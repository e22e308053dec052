using UnityEngine;

namespace AlbeVex
{
    /// <summary>
    /// Cube set of a map group (prefab prefeb/map/AutoCubeConfig/AutoCubeConfig_&lt;group&gt;):
    /// the pieces rooms and puzzles are built from.
    /// </summary>
    public class AutoCubeConfig : MonoBehaviour
    {
        /// <summary>
        /// Blank cell; carries a BoxCollider (the legacy map's air walls resize it).
        /// </summary>
        public GameObject empty;
        /// <summary>
        /// Floor tiles; one is picked at random per cell.
        /// </summary>
        public GameObject[] planeCube;
        public GameObject[] wall;
        /// <summary>
        /// Look of a puzzle reset pad (AutoResetRoom).
        /// </summary>
        public GameObject resetCube;
        /// <summary>
        /// Look of a pushable crate (AutoPushCube).
        /// </summary>
        public GameObject pushCube;
        /// <summary>
        /// Wall block of a push puzzle.
        /// </summary>
        public GameObject Enclos;
        /// <summary>
        /// Goal marker of a push puzzle.
        /// </summary>
        public GameObject pushEndEffect;
    }
}
