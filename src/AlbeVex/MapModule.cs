using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace AlbeVex
{
    /// <summary>
    /// A room (prefab Room/grouproom&lt;g&gt;/&lt;name&gt;_&lt;lv&gt;, or a map placed in the scene) as
    /// ActionCreater drives it: its cubes under mapgird rise into place from show points and sink
    /// away again, and it lists the room parts (wave areas, wall areas, chest places, tutorial
    /// stations) that ActionCreater turns into triggers.
    /// </summary>
    public class MapModule : MonoBehaviour
    {
        /// <summary>
        /// Where the hero appears. Optional: without it the hero appears at the map centre.
        /// </summary>
        [HideInInspector]
        public Transform launchPoint;

        /// <summary>
        /// The room's exit. Optional: without it the room ends when its waves are cleared.
        /// </summary>
        [HideInInspector]
        public Transform endPoint;

        /// <summary>
        /// Parent of the cubes that take part in the show and hide animation. Optional: a child
        /// named "mapgird" is used, or an empty one is made.
        /// </summary>
        [HideInInspector]
        public Transform mapgird;

        /// <summary>
        /// Room size in cells along local x and z, with the room starting at the local origin.
        /// When zero the size is taken from the cubes.
        /// </summary>
        public Vector2 mapSize;

        Rect mapRect;

        /// <summary>
        /// The room's area in the module's local x (x) and z (y).
        /// </summary>
        public Rect MapRect { get { return mapRect; } }

        int cubeShowType;
        List<ShowPoint> showPointList = new List<ShowPoint>();
        List<Transform> cubeList = new List<Transform>();
        List<Vector3> cubeBaseList = new List<Vector3>();
        List<Vector3> cubeScaleList = new List<Vector3>();

        /// <summary>
        /// Finds the cubes, works out MapRect, adds floor tiles from the group's cube set to every
        /// empty cell when withFloor is set, records every cube's rest position and hides the cubes
        /// a little off it, ready for ShowMap.
        /// </summary>
        public void InitMap(bool withFloor)
        {
            if (mapgird == null)
            {
                mapgird = transform.Find("mapgird");
            }
            if (mapgird == null)
            {
                mapgird = new GameObject("mapgird").transform;
                mapgird.SetParent(transform, false);
                mapgird.localPosition = Vector3.zero;
                mapgird.localRotation = Quaternion.identity;
                mapgird.localScale = new Vector3(1f, 1f, 1f);
            }

            SetMapRect();
            if (withFloor)
            {
                LoadFloor();
            }

            cubeList.Clear();
            cubeBaseList.Clear();
            cubeScaleList.Clear();
            for (int i = 0; i < mapgird.childCount; i++)
            {
                Transform cube = mapgird.GetChild(i);
                cubeList.Add(cube);
                cubeBaseList.Add(cube.localPosition);
                cubeScaleList.Add(cube.localScale);
                // A random vertical offset in [-1, 1] gives the show tween a distance to move.
                cube.localPosition = cube.localPosition + new Vector3(0f, Random.Range(-1.0f, 1.0f), 0f);
                cube.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// mapSize when set, otherwise the cells covered by the cubes (each cube sits at a cell
        /// centre, so a cube at x = 3.5 covers x 3..4).
        /// </summary>
        void SetMapRect()
        {
            if (mapSize.x > 0f && mapSize.y > 0f)
            {
                mapRect = new Rect(0f, 0f, mapSize.x, mapSize.y);
                return;
            }
            mapRect = new Rect(0f, 0f, 0f, 0f);
            bool first = true;
            float xmin = 0f, xmax = 0f, zmin = 0f, zmax = 0f;
            for (int i = 0; i < mapgird.childCount; i++)
            {
                Vector3 p = transform.InverseTransformPoint(mapgird.GetChild(i).position);
                if (first || p.x - 0.5f < xmin) xmin = p.x - 0.5f;
                if (first || p.x + 0.5f > xmax) xmax = p.x + 0.5f;
                if (first || p.z - 0.5f < zmin) zmin = p.z - 0.5f;
                if (first || p.z + 0.5f > zmax) zmax = p.z + 0.5f;
                first = false;
            }
            if (!first)
            {
                mapRect = new Rect(xmin, zmin, xmax - xmin, zmax - zmin);
            }
        }

        /// <summary>
        /// Puts a random floor tile of the group's cube set, half a unit below zero, on every cell
        /// of MapRect that has no cube yet.
        /// </summary>
        void LoadFloor()
        {
            AutoCubeConfig config = AutoMapConfig.GetIns().cubeConfig;
            if (config == null || config.planeCube == null || config.planeCube.Length == 0)
            {
                return;
            }
            HashSet<long> used = new HashSet<long>();
            for (int i = 0; i < mapgird.childCount; i++)
            {
                Vector3 p = transform.InverseTransformPoint(mapgird.GetChild(i).position);
                used.Add(CellKey(Mathf.FloorToInt(p.x), Mathf.FloorToInt(p.z)));
            }
            int x0 = Mathf.FloorToInt(mapRect.xMin);
            int z0 = Mathf.FloorToInt(mapRect.yMin);
            int x1 = Mathf.CeilToInt(mapRect.xMax);
            int z1 = Mathf.CeilToInt(mapRect.yMax);
            for (int x = x0; x < x1; x++)
            {
                for (int z = z0; z < z1; z++)
                {
                    if (used.Contains(CellKey(x, z)))
                    {
                        continue;
                    }
                    GameObject tile = config.planeCube[Random.Range(0, config.planeCube.Length)];
                    if (tile == null)
                    {
                        continue;
                    }
                    GameObject newobj = Instantiate(tile);
                    newobj.transform.SetParent(mapgird, false);
                    newobj.transform.position = transform.TransformPoint(new Vector3(x + 0.5f, -0.5f, z + 0.5f));
                }
            }
        }

        static long CellKey(int x, int z)
        {
            return ((long)x << 32) ^ (uint)z;
        }

        /// <summary>
        /// Plays the reveal from the show points and returns how long it takes.
        /// </summary>
        public float ShowMap()
        {
            float maxdelay = 0f;
            bool any = false;
            for (int i = 0; i < cubeList.Count; i++)
            {
                if (cubeList[i] == null)
                {
                    continue;
                }
                float delay = GetCubeDelay(cubeList[i]);
                LocalCubeTrans(cubeList[i], i, true, delay);
                maxdelay = Mathf.Max(maxdelay, delay);
                any = true;
            }
            return any ? maxdelay + CubeMoveTime : 0f;
        }

        /// <summary>
        /// Plays the hide wave from the show points; each cube is turned off when it ends.
        /// </summary>
        public void HideMap()
        {
            for (int i = 0; i < cubeList.Count; i++)
            {
                if (cubeList[i] == null)
                {
                    continue;
                }
                LocalCubeTrans(cubeList[i], i, false, GetCubeDelay(cubeList[i]));
            }
        }

        /// <summary>
        /// Bit mask of the cube animation: 1 scales, 2 moves, 3 does both; with neither bit the
        /// cubes move.
        /// </summary>
        public void SetCubeShowType(int type)
        {
            cubeShowType = type;
        }

        public void AddShowPoint(ShowPoint sp)
        {
            showPointList.Add(sp);
        }

        public void ClearShowPointList()
        {
            showPointList.Clear();
        }

        public List<TriggerArea> GetTriggerAreaList()
        {
            return new List<TriggerArea>(GetComponentsInChildren<TriggerArea>(true));
        }

        public List<TriggerWall> GetTriggerWallList()
        {
            return new List<TriggerWall>(GetComponentsInChildren<TriggerWall>(true));
        }

        public List<ChestPoint> GetChestPointList()
        {
            return new List<ChestPoint>(GetComponentsInChildren<ChestPoint>(true));
        }

        public TutorialPlane GetTutorial()
        {
            return GetComponentInChildren<TutorialPlane>(true);
        }

        const float CubeMoveTime = 1f;

        /// <summary>
        /// The earliest delay any show point gives the cube; 0 without show points.
        /// </summary>
        float GetCubeDelay(Transform cube)
        {
            if (showPointList.Count == 0)
            {
                return 0f;
            }
            Rect worldRect = GetWorldRect();
            float mindelay = float.MaxValue;
            for (int i = 0; i < showPointList.Count; i++)
            {
                mindelay = Mathf.Min(mindelay, showPointList[i].GetDelay(cube.position, worldRect));
            }
            return mindelay;
        }

        /// <summary>
        /// MapRect on the ground plane in world x and z.
        /// </summary>
        Rect GetWorldRect()
        {
            Vector3 a = transform.TransformPoint(new Vector3(mapRect.xMin, 0f, mapRect.yMin));
            Vector3 b = transform.TransformPoint(new Vector3(mapRect.xMax, 0f, mapRect.yMax));
            Vector3 c = transform.TransformPoint(new Vector3(mapRect.xMin, 0f, mapRect.yMax));
            Vector3 d = transform.TransformPoint(new Vector3(mapRect.xMax, 0f, mapRect.yMin));
            float xmin = Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x));
            float xmax = Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x));
            float zmin = Mathf.Min(Mathf.Min(a.z, b.z), Mathf.Min(c.z, d.z));
            float zmax = Mathf.Max(Mathf.Max(a.z, b.z), Mathf.Max(c.z, d.z));
            return new Rect(xmin, zmin, xmax - xmin, zmax - zmin);
        }

        void LocalCubeTrans(Transform cube, int index, bool isShow, float delay)
        {
            bool scale = (cubeShowType & 1) > 0;
            bool move = (cubeShowType & 2) > 0 || !scale;
            if (scale)
            {
                LocalScaleMapCube(cube, index, isShow, delay, !move);
            }
            if (move)
            {
                LocalMoveMapCube(cube, index, isShow, delay);
            }
        }

        /// <summary>
        /// Show moves the cube from where it is back to its rest position and turns it on when
        /// its delay ends; hide moves it from rest to a new random height and turns it off at the
        /// end.
        /// </summary>
        void LocalMoveMapCube(Transform cube, int index, bool isShow, float delay)
        {
            Vector3 beforepos = cubeBaseList[index];
            Vector3 endpos = cubeBaseList[index];
            if (isShow)
            {
                beforepos = cube.localPosition;
            }
            else
            {
                endpos = cubeBaseList[index] + new Vector3(0f, Random.Range(-1.0f, 1.0f), 0f);
            }
            cube.localPosition = beforepos;
            if (isShow)
            {
                cube.DOBlendableLocalMoveBy(endpos - beforepos, CubeMoveTime).SetDelay(delay).OnStart(delegate
                {
                    cube.gameObject.SetActive(true);
                });
            }
            else
            {
                cube.DOBlendableLocalMoveBy(endpos - beforepos, CubeMoveTime).SetDelay(delay).OnComplete(delegate
                {
                    cube.gameObject.SetActive(false);
                });
            }
        }

        /// <summary>
        /// Grows the cube from nothing to its own scale (show) or shrinks it away (hide). When scaling is the only
        /// animation it also turns the cube on at the start of a show and off at the end of a hide.
        /// </summary>
        void LocalScaleMapCube(Transform cube, int index, bool isShow, float delay, bool owncubeState)
        {
            Vector3 before = isShow ? Vector3.zero : cubeScaleList[index];
            Vector3 end = isShow ? cubeScaleList[index] : Vector3.zero;
            if (owncubeState && isShow)
            {
                // Without the move the cube grows in place at its rest position.
                cube.localPosition = cubeBaseList[index];
            }
            cube.localScale = before;
            Tweener t = cube.DOScale(end, CubeMoveTime).SetDelay(delay);
            if (owncubeState)
            {
                if (isShow)
                {
                    t.OnStart(delegate { cube.gameObject.SetActive(true); });
                }
                else
                {
                    t.OnComplete(delegate { cube.gameObject.SetActive(false); });
                }
            }
        }
    }
}
