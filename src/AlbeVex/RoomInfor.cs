namespace AlbeVex
{
    /// <summary>
    /// One room of a level plan: the kind of room, which room of that kind in the map group's
    /// MapRoomConfig (or GameDirector.testmodulelist for Test rooms), and its layout variant lv
    /// (prefab suffix _1.._3; tutorial rooms have none).
    /// </summary>
    public class RoomInfor
    {
        public RoomType roomtype;
        public int index;
        public int lv;
    }
}
