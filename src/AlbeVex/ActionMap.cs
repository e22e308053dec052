/*
 * Builds a block map from a texture and animates its blocks in and out. InitMap must run first: it
 * loads the texture, makes one inactive child cube per pixel under the grid container, and rings
 * the map with four collider walls. It then records each cube's resting position and nudges every
 * cube up or down at random. ShowMap and HideMap tween each cube by its child index, since
 * cubeBaseList[i] holds the resting position of grid child i. Each cube's delay is the smallest
 * delay any registered ShowPoint gives for it, and the bits of cubeShowType choose scale and/or
 * move tweens, with an emission colour tween always added.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace AlbeVex
{
    public class ActionMap : MonoBehaviour
    {
        Transform mapgird;
        Transform airwall;
        Rect mapRect;
        public Rect MapRect { get { return mapRect; } }

        Texture2D mapTexture;
        AutoCubeConfig cubeconfig;
        int cubeShowType;

        List<ShowPoint> showPointList;
        List<Vector3> cubeBaseList;

        void Awake()
        {
            showPointList = new List<ShowPoint>();
            showPointList.Clear();

            cubeBaseList = new List<Vector3>();
            cubeBaseList.Clear();
        }

        public void InitMap(int index)
        {
            cubeconfig= AutoMapConfig.GetIns().cubeConfig;
            // Both containers sit under this object with zero local position and unit scale, so
            // cube and wall placement is set relative to them.
            mapgird = new GameObject("mapgird").transform;
            mapgird.transform.SetParent(transform);
            mapgird.transform.localPosition = new Vector3();
            mapgird.transform.localRotation = new Quaternion();
            mapgird.transform.localScale = new Vector3(1, 1, 1);

            airwall = new GameObject("airwall").transform;
            airwall.transform.SetParent(transform);
            airwall.transform.localPosition = new Vector3();
            airwall.transform.localRotation = new Quaternion();
            airwall.transform.localScale = new Vector3(1, 1, 1);

            // Order matters: LoadMap sets mapRect, which LoadAirWall reads, and GetCubeBasePos
            // must fill cubeBaseList before SetMapCubeStartState indexes into it.
            LoadMap();
            LoadAirWall();
            GetCubeBasePos();
            SetMapCubeStartState();
        }

        void LoadMapFromModule()
        {
            
        }

        void LoadAirWall()
        {
            // Each wall is centred 1.5 outside one edge and is 2.99 thick, with its length 0.01
            // short of that edge. For a 10x8 texture the left wall sits at x = -1.5, z = 4, with
            // size x 2.99 and z 7.99.
            GameObject newobj = GameObject.Instantiate(AutoMapConfig.GetIns().cubeConfig.empty);
            newobj.transform.SetParent(airwall);
            newobj.transform.position = new Vector3(mapRect.xMin - 1.5f, 0, mapRect.center.y);
            Vector3 boxcolsize = newobj.GetComponent<BoxCollider>().size;
            boxcolsize.z = mapRect.height - 0.01f;
            boxcolsize.x = 2.99f;
            newobj.GetComponent<BoxCollider>().size = boxcolsize;

            newobj = GameObject.Instantiate(AutoMapConfig.GetIns().cubeConfig.empty);
            newobj.transform.SetParent(airwall);
            newobj.transform.position = new Vector3(mapRect.xMax + 1.5f, 0, mapRect.center.y);
            boxcolsize = newobj.GetComponent<BoxCollider>().size;
            boxcolsize.z = mapRect.height - 0.01f;
            boxcolsize.x = 2.99f;
            newobj.GetComponent<BoxCollider>().size = boxcolsize;

            newobj = GameObject.Instantiate(AutoMapConfig.GetIns().cubeConfig.empty);
            newobj.transform.SetParent(airwall);
            newobj.transform.position = new Vector3(mapRect.center.x, 0, mapRect.yMin - 1.5f);
            boxcolsize = newobj.GetComponent<BoxCollider>().size;
            boxcolsize.x = mapRect.width - 0.01f;
            boxcolsize.z = 2.99f;
            newobj.GetComponent<BoxCollider>().size = boxcolsize;

            newobj = GameObject.Instantiate(AutoMapConfig.GetIns().cubeConfig.empty);
            newobj.transform.SetParent(airwall);
            newobj.transform.position = new Vector3(mapRect.center.x, 0, mapRect.yMax + 1.5f);
            boxcolsize = newobj.GetComponent<BoxCollider>().size;
            boxcolsize.x = mapRect.width - 0.01f;
            boxcolsize.z = 2.99f;
            newobj.GetComponent<BoxCollider>().size = boxcolsize;
        }

        void SetMapRect()
        {
            mapRect = new Rect(new Vector2(), new Vector2());
            for (int i = 0; i < mapgird.childCount; i++)
            {
                Vector3 pos = mapgird.GetChild(i).localPosition;
                if (pos.x > mapRect.width)
                {
                    mapRect.width = pos.x + 0.5f;//为了一个框
                }
                if (pos.z > mapRect.height)
                {
                    mapRect.height = pos.z + 0.5f;
                }
            }
        }

        void LoadMap()
        {
            LoadMapConfig();
            for (int i = 0; i < mapRect.width; i++)
            {
                for (int j = 0; j < mapRect.height; j++)
                {
                    // Pixel (i, j) becomes the cube at local (i + 0.5, -0.5, j + 0.5), centred on
                    // its cell. With i as the outer loop, the child index is i * height + j, so on
                    // an 8-high map pixel (2, 3) is child 19.
                    Color getcl = mapTexture.GetPixel(i, j);
                    GirdType girdtype = GetGirdTypeByColor(getcl);

                    GameObject newobj=null;
                    switch (girdtype)
                    {
                        case GirdType.Empty:
                            newobj =  GameObject.Instantiate(cubeconfig.empty);
                            break;
                        case GirdType.Floor:
                            // Floor cells pick one prefab at random from planeCube, while wall
                            // cells always use the first wall prefab.
                            newobj = GameObject.Instantiate(cubeconfig.planeCube[Random.Range(0, cubeconfig.planeCube.Length)]);
                            break;
                        case GirdType.S_wall:
                            newobj = GameObject.Instantiate(cubeconfig.wall[0]);
                            break;
                        default:
                            newobj = GameObject.Instantiate(cubeconfig.empty);
                            break;
                    }
                    newobj.transform.SetParent(mapgird);
                    newobj.transform.localPosition = new Vector3(i + 0.5f, -0.5f, j + 0.5f);
                    // Cubes stay hidden until a show tween turns them on.
                    newobj.gameObject.SetActive(false);
                }
            }

        }

        void GetCubeBasePos()
        {
            cubeBaseList.Clear();
            for (int j = 0; j < mapgird.childCount; j++)
            {
                // The list index matches the child index; the move tweens rely on this to find
                // each cube's resting position.
                cubeBaseList.Add(mapgird.GetChild(j).localPosition);
            }
        }

        void SetMapCubeStartState()
        {
            for (int j = 0; j < mapgird.childCount; j++)
            {
                // Random.Range with float bounds can return any value from -1 to 1, so each cube
                // starts up to one unit above or below its rest.
                mapgird.GetChild(j).localPosition = cubeBaseList[j] + new Vector3(0, Random.Range(-1.0f, 1.0f), 0);
            }
        }

        void LoadMapConfig()
        {
            // The resource path is fixed, so the index passed to InitMap does not change which
            // texture loads.
            string mapPath = "automap/mapPic/maptest_0";
            Debug.Log(mapPath);

            mapTexture=Resources.Load(mapPath) as Texture2D;
            Vector2 size = new Vector2(mapTexture.width, mapTexture.height);
            // mapRect starts at the origin and measures the texture in pixels, one grid cell per
            // pixel.
            mapRect = new Rect(new Vector2(), size);
        }

        GirdType GetGirdTypeByColor(Color cl)
        {
            // Near-white pixels become floor and near-black pixels become empty, and every other
            // colour is a wall. For example, (0.5, 0.5, 0.5) is a wall, and so is (0.05, 0.05,
            // 0.2), because its blue is not below 0.1.
            if (cl.r > 0.9f && cl.g > 0.9 && cl.b > 0.9f)
            {
                return GirdType.Floor;
            }
            if (cl.r < 0.1f && cl.g < 0.1f && cl.b < 0.1f)
            {
                return GirdType.Empty;
            }
            return GirdType.S_wall;
        }

        float GetCubeDelay(Transform cubetrans)
        {
            // With no show points registered the result stays 100, which becomes a 100-second
            // tween delay.
            float minDelay = 100;
            for (int i = 0; i < showPointList.Count; i++)
            {
                float getdelay = showPointList[i].GetDelay(cubetrans.position, mapRect);
                if (getdelay < minDelay)
                {
                    minDelay = getdelay;
                }
            }
            return minDelay;
        }

        public void ShowMap()
        {
            for (int i = 0; i < mapgird.childCount; i++)
            {
                Transform childtrans = mapgird.GetChild(i);
                float getdelay = GetCubeDelay(childtrans);
                // The loop index i is passed as the cube's index into cubeBaseList.
                LocalCubeTrans(childtrans, i, true,getdelay);
            }
        }

        public void HideMap()
        {
            for (int i = 0; i < mapgird.childCount; i++)
            {
                Transform childtrans = mapgird.GetChild(i);
                float getdelay = GetCubeDelay(childtrans);
                LocalCubeTrans(childtrans, i, false,getdelay);
            }
        }

        public void SetCubeShowType(int mcst)
        {
            cubeShowType = mcst;
        }

        public void AddShowPoint(ShowPoint sp)
        {
            showPointList.Add(sp);
        }

        public void ClearShowPointList()
        {
            showPointList.Clear();
        }

        public void LocalCubeTrans(Transform cube, int index, bool isShow, float delay)
        {
            // cubeShowType is a bit mask: 1 adds a scale tween and 2 adds a move tween. A value of
            // 3 does both, and 0 leaves only the colour tween.
            if ((cubeShowType & 1) > 0)
            {
                LocalScaleMapCube(cube, isShow, delay);
            }

            if ((cubeShowType & 2) > 0)
            {
                LocalMoveMapCube(cube, index, isShow, delay);
            }
            CubeColor(cube, isShow, delay);
        }

        public void CubeColor(Transform cube,bool isShow,float delay)
        {
            if (cube.GetComponent<MeshRenderer>() != null)
            {
                if (isShow==true)
                {
                    // Reading .material gives each renderer its own material instance, so each
                    // tween changes only that cube.
                    cube.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.white);
                    // Showing flashes the emission white, then fades it to black over 0.2 s once
                    // the delay ends.
                    cube.GetComponent<MeshRenderer>().material.DOColor(Color.black,"_EmissionColor",0.2f).SetDelay(delay);
                }
                else
                {
                    cube.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.black);
                    // Hiding starts at delay + 0.8 and lasts 0.2 s, so it ends together with the 1
                    // s scale and move tweens.
                    cube.GetComponent<MeshRenderer>().material.DOColor(Color.white, "_EmissionColor", 0.2f).SetDelay(delay+0.8f);
                }
            }
        }

        public void LocalMoveMapCube(Transform cube, int index,bool isShow, float delay)
        {

            float ttime = 1;
            Vector3 beforepos=cubeBaseList[index];
            Vector3 endpos=cubeBaseList[index];
            if (isShow==true)
            {
                // Showing moves the cube from wherever it is now back to its resting position.
                // Hiding snaps it to rest, then moves it up to one unit up or down.
                beforepos = cube.transform.localPosition;
            }
            else
            {
                endpos = cubeBaseList[index] + new Vector3(0, Random.Range(-1.0f, 1.0f), 0);
            }

            cube.localPosition = beforepos;
            
            if(isShow==true)
            {
                // A relative, blendable move lets this tween add to any other position tween on
                // the same cube. The cube turns on when the delayed tween starts, or off once the
                // hide tween ends.
                cube.DOBlendableLocalMoveBy(endpos - beforepos, ttime).SetDelay(delay).OnStart(delegate {
                    cube.gameObject.SetActive(isShow);
                });
            }
            else
            {
                cube.DOBlendableLocalMoveBy(endpos - beforepos, ttime).SetDelay(delay).OnComplete(delegate {
                    cube.gameObject.SetActive(isShow);
                });
            }
            
        }

        public void SetCubeShow(Transform cube)
        {
            cube.gameObject.SetActive(true);
        }
        public void LocalScaleMapCube(Transform cube, bool isShow, float delay)
        {
            float ttime = 1;
            Vector3 before = new Vector3(0, 0, 0);
            Vector3 end = new Vector3(1, 1, 1);
            if (isShow == true)
            {

            }
            else
            {
                before = new Vector3(1, 1, 1);
                end = new Vector3(0, 0, 0);
            }
            // The cube turns on at once, but when showing it starts at scale 0, so it stays
            // invisible until the delayed scale tween runs.
            cube.gameObject.SetActive(true);
            cube.transform.localScale = before;
            cube.transform.DOScale(end, ttime).SetDelay(delay);
        }

        /// <summary>
        /// Picks distinct random children of mapgird, without replacement. If count is larger than
        /// the child count, all children come back in random order; if count is zero or less, the
        /// list is empty.
        /// </summary>
        public List<GameObject> GetEmptyFloor(int count)
        {
            List<GameObject> getlist = new List<GameObject>();
            List<int> allindexlist = new List<int>();
            for(int i = 0; i < mapgird.childCount; i++)
            {
                allindexlist.Add(i);
            }
            for (int i = 0; i < count; i++)
            {
                if (allindexlist.Count <= 0)
                {
                    break;
                }
                // Integer Random.Range excludes its upper bound, so rinx is always a valid index.
                // Removing the chosen index keeps picks unique. The cell type is not checked, so
                // walls and empty cells can be returned too.
                int rinx=Random.Range(0,allindexlist.Count);
                getlist.Add(mapgird.GetChild(allindexlist[rinx]).gameObject);
                allindexlist.RemoveAt(rinx);
            }
            return getlist;
        }
    }
}
