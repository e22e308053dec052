/*
 * Builds one playable room: it wraps a MapModule, either given or instantiated, and plays its
 * reveal. After the reveal delay it spawns collider triggers for the end point, the monster areas
 * and the walls, under container objects it owns. Monster triggers are grouped by triggerLevel
 * into child nodes, and only the lowest level starts active; the next level is switched on when
 * the one before it empties or when fewer than two are counted. After loading, Update advances
 * those levels each frame, places a guide arrow, shows the clear screen once, and signals the
 * director when the top trigger container has emptied. InitWithModule or InitAction must run
 * before ShowActionRoom, because every later call reads actmap and the containers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace AlbeVex {
public class ActionCreater : MonoBehaviour {

	MapModule actmap;
	Transform trigger;
	Transform triggerwall;
	Transform tutorialTrigger;
	bool isLoad = false;
	/// <summary>
	/// Parent for the next trigger nodes. It starts as the "trigger" container and moves down into
	/// the end trigger's child once InitEndTrigger runs, so the monster level nodes nest inside the
	/// end trigger.
	/// </summary>
	Transform crrectTriiger;
	/// <summary>
	/// Level nodes in ascending triggerLevel order. Index 0 is always the active level, and entries
	/// are removed from the front as they empty.
	/// </summary>
	List<Transform> monsterTriggerList = null;
	GameObject arrow = null;
	/// <summary>
	/// Seconds spent without an arrow. An arrow is only spawned once this reaches 3.
	/// </summary>
	float m_showarrowdelay = 0;
	/// <summary>
	/// The end trigger's transform, used as the arrow target once no monster levels remain.
	/// </summary>
	Transform enttrigger = null;

	/// <summary>
	/// Latches after the clear UI is shown so it appears only once per room.
	/// </summary>
	bool hasclear = false;
	void Awake()
	{
		hasclear = false;
		enttrigger = null;
		arrow = null;
		isLoad = false;
		actmap = null;
		// Created here because ClearCheck, ArrowCheck and GetLastMonsterNumber all index this
		// list.
		monsterTriggerList = new List<Transform>();
		monsterTriggerList.Clear();
	}

	public void InitWithModule(MapModule md)
	{
		actmap = md;
		// Copies the module's world pose first, so that parenting with worldPositionStays leaves
		// the module at this object's origin without moving it in the world.
		transform.position = actmap.transform.position;
		transform.rotation = actmap.transform.rotation;
		actmap.transform.SetParent(this.transform,true);
		actmap.InitMap(false);
		
		trigger = new GameObject("trigger").transform;
		trigger.transform.SetParent(this.transform);
		trigger.transform.localPosition = Vector3.zero;
		trigger.transform.localRotation = Quaternion.identity;
		trigger.transform.localScale = new Vector3(1f,1f,1f);
		// Every later trigger node is attached through crrectTriiger, so it must point at the
		// fresh container before LoadTrigger runs.
		crrectTriiger = this.trigger;
		
		triggerwall = new GameObject("triggerwall").transform;
		triggerwall.transform.SetParent(this.transform);
		triggerwall.transform.localPosition = Vector3.zero;
		triggerwall.transform.localRotation = Quaternion.identity;
		triggerwall.transform.localScale = new Vector3(1f,1f,1f);

		tutorialTrigger = new GameObject("triggertutorial").transform;
		tutorialTrigger.transform.SetParent(this.transform);
		tutorialTrigger.transform.localPosition = Vector3.zero;
		tutorialTrigger.transform.localRotation = Quaternion.identity;
		tutorialTrigger.transform.localScale = new Vector3(1f,1f,1f);
	}
	public void InitAction(RoomInfor roominfor,bool withFloor)
	{
		// Test rooms come from the director's testmodulelist at roominfor.index. Every other room
		// type gets its prefab from AutoMapConfig.
		switch(roominfor.roomtype){
		default:
			actmap = GameObject.Instantiate<GameObject>(  AutoMapConfig.GetIns().GetRoomObj(roominfor) ).GetComponent<MapModule>();
			break;
		case RoomType.Test:
			actmap = GameObject.Instantiate<GameObject>(  AutoGameControl.GetIns().actDirector.GetComponent<GameDirector>().testmodulelist[roominfor.index] ).GetComponent<MapModule>();
			break;
		}

		// The instantiated map is reset to this object's local origin, unlike InitWithModule,
		// which keeps the module's world pose.
		actmap.transform.SetParent(this.transform);
		actmap.transform.localPosition = Vector3.zero;
		actmap.transform.localRotation = Quaternion.identity;
		actmap.transform.localScale = new Vector3(1f,1f,1f);
		actmap.InitMap(withFloor);

		trigger = new GameObject("trigger").transform;
		trigger.transform.SetParent(this.transform);
		trigger.transform.localPosition = Vector3.zero;
		trigger.transform.localRotation = Quaternion.identity;
		trigger.transform.localScale = new Vector3(1f,1f,1f);
		crrectTriiger = this.trigger;
		
		triggerwall = new GameObject("triggerwall").transform;
		triggerwall.transform.SetParent(this.transform);
		triggerwall.transform.localPosition = Vector3.zero;
		triggerwall.transform.localRotation = Quaternion.identity;
		triggerwall.transform.localScale = new Vector3(1f,1f,1f);

		tutorialTrigger = new GameObject("triggertutorial").transform;
		tutorialTrigger.transform.SetParent(this.transform);
		tutorialTrigger.transform.localPosition = Vector3.zero;
		tutorialTrigger.transform.localRotation = Quaternion.identity;
		tutorialTrigger.transform.localScale = new Vector3(1f,1f,1f);
	}
	void Update()
	{
		//update Action State
		if(isLoad){
			//a.更新怪物开门逻辑
			MonsterTriggerUpdate();

			//b.箭头逻辑
			ArrowCheck();

			//c.通关检测
			ClearCheck();
			// The top "trigger" container holds the end trigger chain. When it has no children,
			// the director is sent ChangeAction by method name, and isLoad is cleared so this
			// fires only once.
			if(trigger.childCount == 0 )
			{
				AutoGameControl.GetIns().actDirector.SendMessage("ChangeAction");
				isLoad = false;
			}
		}
	}
	public float ShowActionRoom()
	{
		float dl = 0f;
		// Headquarter rooms run their own reveal, and LoadTrigger is started only in the other
		// branch.
		if( actmap.GetComponent<Headquarter>()  != null ) {
			dl = actmap.GetComponent<Headquarter>().ShowHeadquarter();
		}
		else{
			// Queues a growing reveal centred on the launch position. ShowMap returns how long the
			// reveal lasts.
			actmap.SetCubeShowType(2);
			ShowPoint sp = new ShowPoint();
			sp.pos = GetActorLoadPos(0f);
			sp.st = MapShowType.RoundBig;
			sp.speed = 20f;
			actmap.AddShowPoint(sp);
			dl = actmap.ShowMap();
			// Triggers are built only after the reveal delay dl, via the coroutine started by
			// name.
			StartCoroutine("LoadTrigger" , dl);
		}
		return dl;
	}
	public void RemoveActionRoom()
	{
		//移除
		if(actmap != null){
			// Replaces any pending show points with a shrinking one at the launch position, so the
			// room collapses toward it. The object is destroyed 3 seconds later.
			actmap.ClearShowPointList();
			actmap.SetCubeShowType(2);
			ShowPoint sp = new ShowPoint();
			sp.pos = GetActorLoadPos(0f);
			sp.st = MapShowType.RoundSmall;
			sp.speed = 10f;
			actmap.AddShowPoint(sp);
			actmap.HideMap();
			GameObject.Destroy(this.gameObject , 3f);
		}
		else{
			// With no map there is nothing to animate, so the object goes at once.
			GameObject.Destroy(this.gameObject);
		}
		
	}
	public Vector3 GetActorLoadPos(float height)
	{
		if(actmap.launchPoint != null){
			// Treats launchPoint's local position as a point in actmap's space and overrides its
			// height, then converts it to world space. Without a launch point it falls back to the
			// map centre.
			Vector3 pos = actmap.launchPoint.localPosition;
			pos.y = height;
			return actmap.transform.TransformPoint(pos);
		}
		else{
			return GetMapCenterPos(height);
		}
	}
	public Headquarter GetHeadquarter()
	{
		if (actmap.GetComponent<Headquarter>() != null) {
			return actmap.GetComponent<Headquarter>();
		}
		return null;
	}
	public Vector3 GetHeadquarterLoadPosByType(int type)
	{
		Vector3 pos = new Vector3();
		if (actmap.GetComponent<Headquarter>() != null) {
			pos = actmap.GetComponent<Headquarter>().GetLoadPosByType(type);
		}
		else{
			pos = GetActorLoadPos(0f);
		}

		return pos;
	}
	public Vector3 GetActorEndPos(float height)
	{
		if(actmap.endPoint != null){
			Vector3 pos = actmap.endPoint.localPosition;
			pos.y = height;
			return actmap.transform.TransformPoint(pos);
		}
		else{
			return GetMapCenterPos(height);
		}
	}	
	public Vector3 GetMapCenterPos(float height)
	{
	    // MapRect's x and y are read as x and z offsets from the map's local position. For
	    // example, local position zero, centre (5, 8) and height 1 give local (5, 1, 8), which is
	    // then converted through actmap's parent, this object.
	    Vector3 pos =  new Vector3(actmap.transform.localPosition.x + actmap.MapRect.center.x, actmap.transform.localPosition.y  + height, actmap.transform.localPosition.z + actmap.MapRect.center.y); 
		return actmap.transform.parent.TransformPoint(pos);
	}

	public Vector3 GetMapRectPos(float height,float des,int dir)
	{
		Vector3 pos =  new Vector3(actmap.transform.localPosition.x + actmap.MapRect.center.x, actmap.transform.localPosition.y  + height, actmap.transform.localPosition.z + actmap.MapRect.center.y); 
		// dir picks an edge inset by des: 1 is +z, 2 is -z, 3 is -x and 4 is +x; any other value
		// returns the centre. For example, centre z 8, rect height 10 and des 2 with dir 1 give z
		// = 8 + 5 - 2 = 11.
		if(dir == 1)
		{
			pos.z = pos.z + actmap.MapRect.height /2  - des;
		}
		else
		if(dir == 2)
		{
			pos.z = pos.z - actmap.MapRect.height /2  + des;
		}
		else
		if(dir == 3)
		{
			pos.x = pos.x - actmap.MapRect.width /2  + des;
		}
		else
		if(dir == 4)
		{
			pos.x = pos.x + actmap.MapRect.width /2 - des;
		}

		return actmap.transform.parent.TransformPoint(pos);

	}

	public Rect GetMapRect(){
		return actmap.MapRect;
	}

	IEnumerator LoadTrigger(float dl)
	{
		yield return new WaitForSeconds(dl);



		// The order matters: the end trigger must exist first, because it moves crrectTriiger, and
		// the monster level nodes are then created under its child.
		InitEndTrigger();
		InitTutorialTrigger();
		InitChestsTrigger();
		InitMonsterTrigger();
		InitWallTrigger();


		//e.完成激活，这一部分需要在延后
		isLoad = true;
	}
	public Transform GetCurrectTriigerTrans(){
		return crrectTriiger;
	}
	public Transform GetTutorialTriggerTrans(){
		return tutorialTrigger;
	}
	void InitEndTrigger()
	{
		if(actmap.endPoint != null ){
			GameObject endTrigger = new GameObject("endTrigger");
			endTrigger.layer = LayerMask.NameToLayer("Transpoint");
			// The end trigger is a 3 x 1 x 3 box on the Transpoint layer at the map's endPoint.
			endTrigger.AddComponent<BoxCollider>().isTrigger = true;	
			endTrigger.GetComponent<BoxCollider>().center = Vector3.zero;
			endTrigger.GetComponent<BoxCollider>().size = new Vector3(3f,1f,3f);
			endTrigger.AddComponent<ActionEndTrigger>().acreater = this;
			endTrigger.GetComponent<ActionEndTrigger>().triggerTurnOn = AutoTriggerBase.ChildEmpty;
			endTrigger.GetComponent<ActionEndTrigger>().triggerDestroy = 148;
			
			endTrigger.transform.SetParent(crrectTriiger);
			endTrigger.transform.position = actmap.endPoint.position;
			// Later nodes go under the end trigger's child.
			crrectTriiger = endTrigger.GetComponent<ActionEndTrigger>().child;
			enttrigger = endTrigger.transform;
		}

		if(actmap.GetComponent<Headquarter>() != null ){
			GameObject endTrigger = new GameObject("endTrigger");
			// A Headquarter room gets an empty placeholder, which keeps the container non-empty so
			// Update does not send ChangeAction. If there is neither an end point nor a
			// Headquarter, the container stays empty after loading.
			endTrigger.transform.SetParent(crrectTriiger);
		}
	}
	public void InitTutorialTrigger()
	{
		TutorialPlane tp = actmap.GetTutorial();
		if(tp != null){
			tp.InitTutorialTrigger(this);
		}
	}
	public void InitChestsTrigger()
	{
		List<ChestPoint> cplist = actmap.GetChestPointList();
	}
	void InitTriggerTrans(List<TriggerArea> triggerlist)
	{
	    //a.获得所有等级
		List<int> levelTrans = new List<int>();
		levelTrans.Clear();
		// Collects distinct levels and sorts them ascending. For example, levels 2, 0, 2, 1 become
		// nodes trigger0 (active), trigger1 and trigger2 (both inactive), in that order in
		// monsterTriggerList.
		for(int i = 0 ; i < triggerlist.Count ; i++ ){
			if( !levelTrans.Contains( triggerlist[i].triggerLevel )) {

				levelTrans.Add( triggerlist[i].triggerLevel);
			}
		}
		levelTrans.Sort();
	    //b.根据所有等级,创建节点
		for(int i = 0 ; i < levelTrans.Count ; i++){
			Transform obj = new GameObject("trigger" + levelTrans[i]).transform;
			obj.transform.SetParent(this.crrectTriiger);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = new Vector3(1f,1f,1f);
			if(i>0)
			obj.gameObject.SetActive(false);
			monsterTriggerList.Add(obj);
		}
	}
	public Transform GetTriggerTransform(int level){

		// Looks up a direct child named "trigger" plus the level. The lookup also finds inactive
		// children, so areas can be filed under levels that are not yet switched on.
		return this.crrectTriiger.Find("trigger" + level);
	}
	void InitMonsterTrigger()
	{
		List<TriggerArea> triggerlist = actmap.GetTriggerAreaList();
		InitTriggerTrans(triggerlist);
		
		for(int i = 0 ; i < triggerlist.Count ; i ++  ){
			GameObject load = new GameObject("monsterTrigger");
			load.layer = LayerMask.NameToLayer("Trigger");
			load.AddComponent<BoxCollider>().isTrigger = true;	
			load.GetComponent<BoxCollider>().center = Vector3.zero;
			load.GetComponent<BoxCollider>().size = (triggerlist[i].GetSize());
			load.AddComponent<ActionMonsterTrigger>().loadlist.Clear();
			load.GetComponent<ActionMonsterTrigger>().triggerTurnOn = 9;
			load.GetComponent<ActionMonsterTrigger>().triggerDestroy = 144;
			load.GetComponent<ActionMonsterTrigger>().actioncreater = this;
			load.GetComponent<ActionMonsterTrigger>().launchTrans = triggerlist[i];
			// Areas with a negative level go under triggerwall, outside the level list, so they
			// never hold up level progression.
			if(triggerlist[i].triggerLevel >= 0){
				load.transform.SetParent(this.GetTriggerTransform(triggerlist[i].triggerLevel));
			}
			else{
				load.transform.SetParent(this.triggerwall);
			}
			// The trigger is placed at the area before the area is reparented under it, so the
			// area keeps its world placement.
			load.transform.position = triggerlist[i].transform.position;
			triggerlist[i].transform.SetParent(load.transform,true);
			load.GetComponent<ActionMonsterTrigger>().InitMonster();
		}
	}
	void InitWallTrigger()
	{
		
		List<TriggerWall> walllist = actmap.GetTriggerWallList();
		for(int i = 0 ; i < walllist.Count ; i ++  ){
			GameObject load = new GameObject("wallTrigger");
			load.layer = LayerMask.NameToLayer("Trigger");
			load.AddComponent<BoxCollider>().isTrigger = true;	
			load.GetComponent<BoxCollider>().center = Vector3.zero;
			load.GetComponent<BoxCollider>().size = (walllist[i].GetSize());
			load.AddComponent<ActionWallTrigger>().triggerwall = walllist[i];
			load.GetComponent<ActionWallTrigger>().triggerTurnOn = AutoTriggerBase.HeroInside;
			// Wall triggers all share the triggerwall container and take no part in the level
			// sequencing.
			load.transform.SetParent(this.triggerwall);
			load.transform.position = walllist[i].transform.position;
		}
	}
	public int GetLastMonsterNumber(){
		int count = 0;

		// Only active levels are counted. For each monster trigger, the count is child.childCount
		// once hasLoadAll is set, and GetLoadNum() before that.
		for(int i = 0 ; i < monsterTriggerList.Count ; i++){

			if(monsterTriggerList[i].gameObject.activeInHierarchy){
				for(int j = 0 ; j < monsterTriggerList[i].childCount ; j++){
					if(monsterTriggerList[i].GetChild(j).GetComponent<ActionMonsterTrigger>()!= null){
						if(monsterTriggerList[i].GetChild(j).GetComponent<ActionMonsterTrigger>().hasLoadAll == true){
							count += monsterTriggerList[i].GetChild(j).GetComponent<ActionMonsterTrigger>().child.childCount;
						}
						else{
							count += monsterTriggerList[i].GetChild(j).GetComponent<ActionMonsterTrigger>().GetLoadNum();
						}
					}
				}
			}

		}
		return count;
	}
	public int GetCurrectMonsterNumber(){
		int count = 0;
		for(int i = 0 ; i < monsterTriggerList.Count ; i++){
			if(monsterTriggerList[i].gameObject.activeInHierarchy){
				for(int j = 0 ; j < monsterTriggerList[i].childCount ; j++){
					if(monsterTriggerList[i].GetChild(j).GetComponent<ActionMonsterTrigger>()!= null){
						// Each trigger whose child has children adds childCount minus one. For
						// example, a childCount of 4 adds 3, and an empty child adds nothing.
						if(monsterTriggerList[i].GetChild(j).GetComponent<ActionMonsterTrigger>().child.childCount > 0){
							count += monsterTriggerList[i].GetChild(j).GetComponent<ActionMonsterTrigger>().child.childCount;
							count--;
						}
					}
				}
			}
		}
		return count;
	}
	void ClearCheck()
	{
		// Endless and Tutorial modes never show the clear UI from here.
		if(AutoMapConfig.GetIns().GameMode == GameMode.Endless || AutoMapConfig.GetIns().GameMode == GameMode.Tutorial )
			return;

		// The list empties only after MonsterTriggerUpdate has removed every level node.
		if( monsterTriggerList.Count <= 0 )
		{
			if(!hasclear){
				hasclear = true;
				GameObject go = AutoGameControl.GetIns().uigame.ShowClearUI(); //show clear UI!
			}
		}
	}
	void ArrowCheck()
	{
		if(arrow == null){

			// While no arrow exists, time accumulates until the 3 second wait has passed.
			m_showarrowdelay += Time.deltaTime;
			if(m_showarrowdelay < 3){
				return;
			}
			if( monsterTriggerList.Count > 0 ){
				// MonsterTriggerUpdate runs first in Update and removes empty leading levels, so
				// the node read here has at least one child.
				Transform targettrans = monsterTriggerList[0].GetChild(0);
				if(targettrans != null){
					BoxCollider bc = monsterTriggerList[0].GetChild(0).GetComponent<BoxCollider>();
					if(bc != null){
						Rect areaRect = new Rect();
						// Builds an XZ rectangle from the collider. For example, position (10, 0,
						// 5), centre zero and size (4, 1, 6) give x 8, y 2, width 4 and height 6,
						// and the arrow radius r becomes the larger half side, 3.
						areaRect.x = (targettrans.position + bc.center).x - bc.size.x/2;
						areaRect.y = (targettrans.position + bc.center).z - bc.size.z/2;
						areaRect.width = bc.size.x;
						areaRect.height = bc.size.z;
						Vector2 targetpos;
						targetpos.x = AutoGameControl.GetIns().currectHero.transform.position.x;
						targetpos.y = AutoGameControl.GetIns().currectHero.transform.position.z;
						// If the hero is already inside the area, no arrow is made and the delay
						// keeps running, so this is checked again every frame.
						if(!areaRect.Contains(targetpos)){
							float r = areaRect.width/2;
							if(r < areaRect.height/2){
								r = areaRect.height/2;
							}
							arrow = GameObject.Instantiate<GameObject>(AutoMapConfig.GetIns().targetArrow);
							arrow.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform,targettrans,r);
							m_showarrowdelay = 0;
						}
					}
				}

			}
			else if(enttrigger != null){
				arrow = GameObject.Instantiate<GameObject>(AutoMapConfig.GetIns().targetArrow);
				arrow.GetComponent<TargetArrow>().SetArrow(AutoGameControl.GetIns().currectHero.transform,enttrigger,3f);
				m_showarrowdelay = 0;
			}
		}
		else{
			// While an arrow exists, the delay is held at 0. Once Unity destroys the arrow, the
			// null check passes and the 3 second wait starts over.
			m_showarrowdelay = 0;
		}
	}
	void MonsterTriggerUpdate()
	{

		// Switches on the next level early when fewer than two are counted across the active
		// levels.
		if( GetLastMonsterNumber() < 2 && monsterTriggerList.Count > 1 ) {
			this.monsterTriggerList[1].gameObject.SetActive(true);
		}
		// Removes every leading empty level in one pass, activating each new head. Destroy is
		// deferred to the end of the frame, but the list entry is dropped immediately.
		while(monsterTriggerList.Count > 0){
			if(monsterTriggerList[0].childCount == 0)
			{
				Destroy(monsterTriggerList[0].gameObject);
				monsterTriggerList.RemoveAt(0);
				if(monsterTriggerList.Count >  0)
					monsterTriggerList[0].gameObject.SetActive(true);

			}
			else{
				break;
			}
		}
		// Keeps only the first tutorial trigger active, so the tutorial steps run one at a time in
		// child order.
		if(tutorialTrigger.childCount>0)
		{
			tutorialTrigger.GetChild(0).gameObject.SetActive(true);
			for(int i = 1 ; i < tutorialTrigger.childCount ; i++){
				tutorialTrigger.GetChild(i).gameObject.SetActive(false);
			}
		}
	}
}
}
