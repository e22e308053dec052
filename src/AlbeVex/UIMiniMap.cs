/*
 * Draws a minimap grid for an ActionPath and reveals it room by room as the player moves. Awake
 * caches the panel size and hides the template images. SetMiniMapData then derives the cell size
 * and rebuilds one hidden, transparent room image per action cell, with its icon and connector
 * strips. LightRoom later moves the highlight frame and fades in the current room and its
 * neighbours. roomlist and sercheFlagList stay index-aligned with actionPath.GetActionList(), so
 * LightRoom must only run after SetMiniMapData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
	public class UIMiniMap : MonoBehaviour
	{
		public Image roompic;
		public Image roadpic;
		public Image indexpic;
		public Image typepic;
		public Text level;

		public Sprite start;
		public Sprite end;
		public Sprite action;
		public Sprite minigame;

		/// <summary>
		/// Size of this panel's rect, read once in Awake; SetMiniMapData divides it into grid
		/// cells.
		/// </summary>
		float mapwidth;
		float mapheight;
		/// <summary>
		/// Size of one grid cell in panel units; for example, a 300x200 panel over a 5x4 grid gives
		/// 60x50.
		/// </summary>
		Vector2 roomSize;

		ActionPath actionPath;
		List<Image> roomlist;
		/// <summary>
		/// One flag per room that records whether LightRoom has centred on it; visited rooms keep a
		/// higher alpha when they are later shown as neighbours.
		/// </summary>
		List<bool> sercheFlagList;

		/// <summary>
		/// Hides roompic, roadpic and typepic because they serve only as templates to clone; the
		/// clones are activated one by one.
		/// </summary>
		void Awake ()
		{
			mapwidth = GetComponent<RectTransform> ().rect.width;
			mapheight = GetComponent<RectTransform> ().rect.height;

			roompic.gameObject.SetActive (false);
			roadpic.gameObject.SetActive (false);
			typepic.gameObject.SetActive (false);
			roomlist = new List<Image> ();
			roomlist.Clear ();
			sercheFlagList = new List<bool> ();
			sercheFlagList.Clear ();
		}

		/// <summary>
		/// Must be called after Awake, since roomSize is computed from the cached panel size; every
		/// call fully rebuilds the map.
		/// </summary>
		public void SetMiniMapData (ActionPath autoact)
		{
			actionPath = autoact; 
			roomSize.x = mapwidth / actionPath.GetActionWidth ();
			roomSize.y = mapheight / actionPath.GetActionHigh (); 
			ReLoadMiniMap ();
		}

		/// <summary>
		/// Rebuilds the map from scratch. It sets the floor label, destroys the previous room
		/// images, then creates one image per action cell in list order.
		/// </summary>
		void ReLoadMiniMap ()
		{
			if (GameManager.GetGameManager ().GetTutoriolStep () == 0) {
				level.text = TextConfig.GetIns ().GetText (375);
			} else if (GameManager.GetGameManager ().GetIsTry ()) {
				level.text = TextConfig.GetIns ().GetText (389);
			} else {
				level.text = "F:" + (GameManager.GetGameManager ().GetAutoLevel () + 1);
			}
			// Destroys the old rooms first, so that repeated SetMiniMapData calls do not pile up
			// images; their child icons and strips go with them.
			for (int i = 0; i < roomlist.Count; i++) {
				Destroy (roomlist [i].gameObject);
			}
			roomlist.Clear ();
			sercheFlagList.Clear ();
			List<ActionInforBase> plist = actionPath.GetActionList ();
			for (int i = 0; i < plist.Count; i++) {
				Image img = Instantiate (roompic);
				img.gameObject.SetActive (true);
				img.transform.SetParent (transform);
				img.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
				// Rooms are drawn at two thirds of a cell, so a gap remains between neighbours for
				// the connector strips.
				img.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, roomSize.x / 1.5f);
				img.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, roomSize.y / 1.5f);
				Vector2 pos = new Vector2 ();
				// Column is i % width and row comes from i / width (an integer division when the
				// width is an int). The offsets centre the grid on the panel, with row 0 at the
				// bottom. Example: 300x200 panel, width 5, room 60x50, i = 7 gives column 2, x =
				// 120 - 150 + 30 = 0.
				pos.x = i % actionPath.GetActionWidth () * roomSize.x - mapwidth / 2 + roomSize.x / 2;
				pos.y = i / actionPath.GetActionWidth () * roomSize.y - mapheight / 2 + roomSize.y / 2;
				img.GetComponent<RectTransform> ().anchoredPosition = pos;

				// Connector strips are w of a cell thick and h of a cell long, measured from the
				// cell edge toward its centre.
				float w = 1 / 6f;
				float h = 1 / 6f;
				// A road cell shrinks to a 1/6 square and lengthens its strips to 5/12. Then 5/12
				// + 1/6 + 5/12 covers the whole cell, so a road reads as one line from edge to
				// edge.
				if (plist [i].type == ActionType.Road) {
					h = 5 / 12f;
					img.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, roomSize.x / 6f);
					img.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, roomSize.y / 6f);
				} else if (plist [i].type == ActionType.Start) {
					// The highlight frame starts on the start room, 6 units larger, so it shows
					// before any LightRoom call.
					indexpic.GetComponent<RectTransform> ().sizeDelta = img.GetComponent<RectTransform> ().sizeDelta + new Vector2 (6, 6);
					indexpic.transform.position = img.transform.position;
	
					Image startpic = Instantiate (typepic);
					startpic.gameObject.SetActive (true);
					startpic.sprite = start;
					startpic.transform.SetParent (img.transform);
					startpic.transform.localScale = new Vector3 (1, 1, 1);
					startpic.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
					startpic.GetComponent<RectTransform> ().sizeDelta = img.GetComponent<RectTransform> ().sizeDelta * 0.6666f;
				} else if (plist [i].type == ActionType.End) {
					Image endpic = Instantiate (typepic);
					endpic.gameObject.SetActive (true);
					endpic.sprite = end;
					endpic.transform.SetParent (img.transform);
					endpic.transform.localScale = new Vector3 (1, 1, 1);
					endpic.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
					endpic.GetComponent<RectTransform> ().sizeDelta = img.GetComponent<RectTransform> ().sizeDelta * 0.6666f;
				} else if (plist [i].type == ActionType.Action || plist [i].type == ActionType.Tutorial) {
					Image actionpic = Instantiate (typepic);
					actionpic.gameObject.SetActive (true);
					actionpic.sprite = action;
					actionpic.transform.SetParent (img.transform);
					actionpic.transform.localScale = new Vector3 (1, 1, 1);
					actionpic.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
					actionpic.GetComponent<RectTransform> ().sizeDelta = img.GetComponent<RectTransform> ().sizeDelta * 0.6666f;
				}  
				// cross is a bit mask of open sides: 1 is up, 4 is down, 2 is left, 8 is right.
				// Each set bit adds a strip parented to the room.
				int cross = plist [i].cross; 
				if ((cross & 1) != 0) {
					Image roadImge = Instantiate (roadpic);
					roadImge.gameObject.SetActive (true);
					roadImge.color = new Color (1, 1, 1, 0.5f);
					roadImge.transform.SetParent (img.transform);
					roadImge.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
					roadImge.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, roomSize.x * w);
					roadImge.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, roomSize.y * h);
					// Strips are placed by full cell size rather than room size, so they reach the
					// cell border and meet the neighbour's strip. Example: cell height 50, h = 1/6
					// gives y = 25 - 4.17 ≈ 20.8, so the strip spans from about 16.7 to 25.
					roadImge.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, roomSize.y - roomSize.y * h / 2 - roomSize.y / 2);
				}
				if ((cross & 4) != 0) {
					Image roadImge = Instantiate (roadpic);
					roadImge.gameObject.SetActive (true);
					roadImge.color = new Color (1, 1, 1, 0.5f);
					roadImge.transform.SetParent (img.transform);
					roadImge.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
					roadImge.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, roomSize.x * w);
					roadImge.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, roomSize.y * h);
					roadImge.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, roomSize.y * h / 2 - roomSize.y / 2);
				}
				if ((cross & 2) != 0) {
					Image roadImge = Instantiate (roadpic);
					roadImge.gameObject.SetActive (true);
					roadImge.color = new Color (1, 1, 1, 0.5f);
					roadImge.transform.SetParent (img.transform);
					roadImge.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
					roadImge.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, roomSize.x * h);
					roadImge.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, roomSize.y * w);
					roadImge.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (roomSize.x * h / 2 - roomSize.x / 2, 0);
				}
				if ((cross & 8) != 0) {
					Image roadImge = Instantiate (roadpic);
					roadImge.gameObject.SetActive (true);
					roadImge.color = new Color (1, 1, 1, 0.5f);
					roadImge.transform.SetParent (img.transform);
					roadImge.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
					roadImge.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, roomSize.x * h);
					roadImge.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, roomSize.y * w);
					roadImge.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (roomSize.x - roomSize.x * h / 2 - roomSize.x / 2, 0);
				}

				// Every room starts invisible and inactive; only LightRoom reveals rooms, one
				// neighbourhood at a time.
				img.color = new Color (1, 1, 1, 0);
				img.gameObject.SetActive (false);
				roomlist.Add (img);
				sercheFlagList.Add (false);

			}
		}


		/// <summary>
		/// Moves the frame to room index, marks it visited, and fades in that room and the cells
		/// returned by GetRoundPoint. Alphas: Null cells stay hidden, roads 0.5, the current room
		/// 0.8, visited neighbours 0.5, unvisited ones 0.2.
		/// </summary>
		public void LightRoom (int index)
		{
			if (indexpic.transform.localPosition != roomlist [index].transform.localPosition) {
				indexpic.GetComponent<RectTransform> ().sizeDelta = roomlist [index].GetComponent<RectTransform> ().sizeDelta + new Vector2 (8, 8);
				// Kills any running move first, so quick successive calls do not leave two tweens
				// fighting over the frame.
				indexpic.transform.DOKill ();
				indexpic.transform.DOLocalMove (roomlist [index].transform.localPosition, 0.5f);
			}
			List<ActionInforBase> plist = actionPath.GetActionList ();
			List<int> rounglist = actionPath.GetRoundPoint (index);
			rounglist.Add (index);
			sercheFlagList [index] = true;
			for (int i = 0; i < rounglist.Count; i++) {
				Color c = new Color (1, 1, 1, 1);
				if (plist [rounglist [i]].type == ActionType.Null) {
					roomlist [rounglist [i]].gameObject.SetActive (false);
				} else {
					roomlist [rounglist [i]].gameObject.SetActive (true);
					if (plist [rounglist [i]].type == ActionType.Road) {
						c.a = 0.5f;
					} else if (rounglist [i] == index) {
						c.a = 0.8f;
					} else if (sercheFlagList [rounglist [i]]) {
						c.a = 0.5f;
					} else {
						c.a = 0.2f;
					}
					roomlist [rounglist [i]].DOColor (c, 1.5f); 
				}
			}
			
		}
	}

}
