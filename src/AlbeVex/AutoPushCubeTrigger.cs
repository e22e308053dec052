/*
 * Builds and runs a push-block puzzle inside one action area. StartLoad loads a layout texture,
 * centres it in the area and turns each coloured pixel into a wall, a target marker, a pushable
 * cube or a reset point on the matching grid cell. Cubes call CanPushToPos before moving and
 * CheckCubeIsEnd after; a cube on a target is placed under child, any other under hold. ResetRoom
 * restores the cubes' spawn positions, and TriggerTurnOff sinks and destroys the built pieces and
 * empties the lists.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace AlbeVex
{
    public class AutoPushCubeTrigger : AutoTriggerBase
    {
        public ActionInforBase actioninfor;
        public AutoMapCreater mapcreater;

        Texture2D pushtxture;
        Rect picRect;


        /// <summary>
        /// All three lists are created in InitData and must exist before StartLoad fills them.
        /// Walls and cubes block pushes; targets decide which parent a cube gets.
        /// </summary>
        List<GameObject> wallList;
        List<AutoPushCube> pushCubeList;
        List<GameObject> toPoseList;

        public override void InitData()
        {
            pushCubeList = new List<AutoPushCube>();
            pushCubeList.Clear();

            wallList = new List<GameObject>();
            wallList.Clear();

            toPoseList = new List<GameObject>();
            toPoseList.Clear();

            triggerTurnOn = HeroInside;
            triggerTurnOff = 136;
            triggerDestroy = 528;
        }

        public override void StartLoad()
        {
            LoadPushPic();
            LoadPushCube();
        }

        public override void TriggerTurnOn()
        {

        }

        public override void TriggerTurnOff()
        {
            for (int i = 0; i < wallList.Count; i++)
            {
                // Each wall and cube sinks 1.1 units over a random 0.5 to 1.5 seconds and is
                // destroyed after 1.1 seconds; target markers are destroyed at once. Clearing each
                // list afterwards leaves CanPushToPos and CheckCubeIsEnd with nothing to iterate.
                wallList[i].transform.DOBlendableMoveBy(new Vector3(0, -1.1f, 0), 1 + Random.Range(-0.5f, 0.5f)).SetEase(Ease.InOutBack);
                GameObject.Destroy(wallList[i], 1.1f);
            }
            wallList.Clear();

            for (int i = 0; i < pushCubeList.Count; i++)
            {
                pushCubeList[i].transform.DOBlendableMoveBy(new Vector3(0, -1.1f, 0), 1 + Random.Range(-0.5f, 0.5f)).SetEase(Ease.InOutBack);
                GameObject.Destroy(pushCubeList[i].gameObject, 1.1f);
            }
            pushCubeList.Clear();

            for (int i = 0; i < toPoseList.Count; i++)
            {
                GameObject.Destroy(toPoseList[i].gameObject);
            }
            toPoseList.Clear();

        }

        public override void TriggerDestroy()
        {
            // The puzzle's reward is spawned only if a DeadReward was attached to this object.
            if (GetComponent<DeadReward>() != null)
            {
                GetComponent<DeadReward>().LoadReward();
            }
            Destroy(this.gameObject);
        }


        /// <summary>
        /// Loads a fixed layout texture and centres it in the area, rounding down. Example: an area
        /// 15 wide and a texture 9 wide give px = floor(6 / 2) = 3, so picRect spans area-local x 3
        /// to 12.
        /// </summary>
        void LoadPushPic()
        {
            string str = "automap/pushPic/push_" + 1;

            Debug.Log(str);
            pushtxture = Resources.Load(str) as Texture2D;
            Vector2 picsize = new Vector2(pushtxture.width, pushtxture.height);
            int px = Mathf.FloorToInt((actioninfor.rect.width - pushtxture.width) / 2);
            int py = Mathf.FloorToInt((actioninfor.rect.height - pushtxture.height) / 2);
            Vector2 pos = new Vector2(px, py);
            picRect = new Rect(pos, picsize);
        }

        void LoadPushCube()
        {
            // Pixels are tested in this order: near-white makes a wall, strong red a target,
            // strong green a cube, strong blue a reset point. White also passes the red test, so
            // it must be checked first, and a pixel that is both strong red and strong green
            // becomes a target. Any other pixel leaves its cell empty.
            List<MapGird> girdlist = mapcreater.GetGirdListInActionByRect(actioninfor, picRect);
            for (int i = 0; i < picRect.width; i++)
            {
                for (int j = 0; j < picRect.height; j++)
                {
                    Color c = pushtxture.GetPixel(i, j);
                    if (c.r > 0.9f && c.g > 0.9f && c.b > 0.9f)
                    {
                        //create enc
                        GameObject encobj = GameObject.Instantiate(mapcreater.config.cubeConfig.Enclos);
                        // The cell index reads girdlist column by column, with picRect.height
                        // entries per column. For a 9x7 picture, pixel (2,3) uses entry 2 * 7 + 3
                        // = 17.
                        encobj.transform.SetParent(girdlist[i * (int)picRect.height + j].transform);
                        encobj.transform.localPosition = new Vector3(0, 0.5f, 0);
                        wallList.Add(encobj);
                    }
                    else if (c.r > 0.9f)
                    {
                        //create to point
                        GameObject pobj = GameObject.Instantiate(mapcreater.config.cubeConfig.pushEndEffect);
                        pobj.transform.SetParent(staticObj);
                        pobj.transform.position = girdlist[i * (int)picRect.height + j].transform.position + new Vector3(0, 0.5f, 0);
                        toPoseList.Add(pobj);
                    }
                    else if (c.g > 0.9f)
                    {
                        //creat push cube
                        GameObject cobj = GameObject.Instantiate(mapcreater.config.pushCube);
                        cobj.transform.SetParent(hold);
                        cobj.transform.position = girdlist[i * (int)picRect.height + j].transform.position + new Vector3(0, 0.5f, 0);
                        cobj.GetComponent<AutoPushCube>().pushtrigger = this;
                        // Stored so that ResetRoom can return the cube to this spot.
                        cobj.GetComponent<AutoPushCube>().basepos = cobj.transform.position;
                        pushCubeList.Add(cobj.GetComponent<AutoPushCube>());
                    }
                    else if (c.b > 0.9f)
                    {
                        //create reset
                        GameObject resetobj = new GameObject();
                        resetobj.name = "resetRoom";
                        resetobj.transform.SetParent(staticObj);
                        resetobj.transform.position = girdlist[i * (int)picRect.height + j].transform.position;
                        // The reset point is a trigger sphere of radius 1. Its AutoResetRoom
                        // points back at this object, which then receives ResetRoom by message.
                        resetobj.AddComponent<SphereCollider>().isTrigger = true;
                        resetobj.GetComponent<SphereCollider>().radius = 1;
                        resetobj.AddComponent<AutoResetRoom>().roomObj = this.gameObject;
                    }
                }
            }
        }

        public void ResetRoom()
        {
            for (int i = 0; i < pushCubeList.Count; i++)
            {
                pushCubeList[i].transform.position = pushCubeList[i].GetComponent<AutoPushCube>().basepos;
            }
            // Rechecking targets gives cubes that were moved back the hold parent again.
            CheckCubeIsEnd();
        }


        public bool CanPushToPos(Vector3 topos)
        {
            // Shifts picRect from area-local into map coordinates before testing the step's x and
            // z. Rect.Contains includes the min edge and excludes the max edge. Example: an area
            // at (20,30) with picRect at (3,2), size 9x7, covers x 23 to 32 and z 32 to 39.
            Rect r = picRect;
            r.position = actioninfor.rect.position + picRect.position;

            if (r.Contains(new Vector2(topos.x, topos.z)))
            {
                // A spot within 0.1 units of any wall or any cube is blocked, and any spot outside
                // the picture is refused.
                for (int i = 0; i < wallList.Count; i++)
                {
                    if ((wallList[i].transform.position - topos).magnitude < 0.1f)
                    {
                        return false;
                    }
                }

                for (int i = 0; i < pushCubeList.Count; i++)
                {
                    if ((pushCubeList[i].transform.position - topos).magnitude < 0.1f)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }


        public void CheckCubeIsEnd()
        {
            for (int j = 0; j < pushCubeList.Count; j++)
            {
                bool isok = false;
                for (int i = 0; i < toPoseList.Count; i++)
                {
                    Rect r;
                    r = new Rect();
                    // Each target claims the 1x1 cell that contains it, found by flooring its x
                    // and z. Example: a target at (4.5, y, 7.5) gives the square x 4 to 5, z 7 to
                    // 8, so a cube at (4.5, y, 7.5) counts as placed.
                    r.x = Mathf.FloorToInt(toPoseList[i].transform.position.x);
                    r.y = Mathf.FloorToInt(toPoseList[i].transform.position.z);
                    r.width = 1;
                    r.height = 1;
                    if (r.Contains(new Vector2(pushCubeList[j].transform.position.x, pushCubeList[j].transform.position.z)))
                    {
                        isok = true;
                        break;
                    }
                }
                if (isok)
                {
                    pushCubeList[j].transform.SetParent(child);
                }
                else
                {
                    pushCubeList[j].transform.SetParent(hold);
                }
            }
        }
    }
}
