/*
 * Drives an interact prompt for objects near the current hero. Other code registers objects with
 * AddEnterObject and removes them with RemoveEnterObject. Each frame, Update drops destroyed
 * entries and picks the registered object nearest the hero. The chosen object gets a flashing
 * HighlightableObject and an InforCall(true) message. The previous pick loses both and receives
 * InforCall(false). The bar pops in when a target exists and shrinks away when none remains. A
 * click sends EnterCall to the nearest object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;


namespace AlbeVex {
    public class UIEnterBar : MonoBehaviour,IPointerClickHandler {

        /// <summary>
        /// Object currently highlighted; null when none is highlighted.
        /// </summary>
        private GameObject highLightObj;

        /// <summary>
        /// Registered objects, kept free of duplicates by AddEnterObject.
        /// </summary>
        private List<GameObject> enterObject = new List<GameObject>();

        void Awake() {

            // The bar starts at zero scale, hidden until a target appears.
            transform.localScale = new Vector3();
            highLightObj = null;
            enterObject.Clear();

            ShowCheck();
        }

        public void AddEnterObject(GameObject obj) {
            if ( enterObject.Contains( obj ) )
                return;

            enterObject.Add( obj );
        }

        public void RemoveEnterObject() {
            enterObject.Clear();
        }

        public void RemoveEnterObject(GameObject obj) {
            if ( enterObject.Contains( obj ) )
                enterObject.Remove( obj );
        }

        public void OnPointerClick(PointerEventData eventData) {

            // Destroyed entries are removed first, so GetEnterObj never reads the transform of a
            // destroyed object.
            NullObjectCheck();
            ShowCheck();

            if ( enterObject.Count > 0 ) {
                // Sent with the default options, so the target needs an EnterCall method or Unity
                // logs an error.
                GetEnterObj().SendMessage( "EnterCall" );
            }

        }

        void Update() {
            NullObjectCheck();
            ShowCheck();
        }

        public GameObject GetEnterObj() {
            Vector3 herpos = AutoGameControl.GetIns().currectHero.transform.position;
            // Objects 10000 or more units away are never chosen; on ties the earlier entry wins,
            // and null comes back when nothing qualifies.
            float length = 10000f ;
            GameObject targetobj = null;
            if ( enterObject.Count > 0 ) {
                for ( int count = 0; count < enterObject.Count; count++ ) {
                    float templength = ( enterObject[count].transform.position - herpos ).magnitude;
                    if ( templength<length ) {
                        length = templength;
                        targetobj = enterObject[count];
                    }
                }
            }
            return targetobj;
        }

        public void ShowCheck() {
            if ( enterObject.Count > 0 ) {
                GameObject targetobj = GetEnterObj();

                if ( targetobj != highLightObj ) {
                    // DOComplete finishes any running scale tween so the new pop-in does not fight
                    // it.
                    transform.DOComplete();
                    transform.localScale = new Vector3( );
                    transform.DOScale( new Vector3( 1,1,1 ),0.2f ).SetEase( Ease.OutBack );

                    if ( highLightObj != null ) {
                        if ( highLightObj.GetComponent<HighlightableObject>()!=null) {
                            highLightObj.GetComponent<HighlightableObject>().FlashingOff();
                            // The component is removed immediately, so the AddComponent below can
                            // add a fresh one when this object is picked again.
                            DestroyImmediate( highLightObj.GetComponent<HighlightableObject>() );
                        }
                        highLightObj.SendMessage( "InforCall" ,false,SendMessageOptions.DontRequireReceiver);
                    }

                    highLightObj = targetobj;

                    highLightObj.AddComponent<HighlightableObject>().FlashingOn( Color.white,new Color( 1,1,1,0.5f ),2.0f );

                    highLightObj.SendMessage( "InforCall",true,SendMessageOptions.DontRequireReceiver );
                }
            }
            else {
                // A destroyed target compares equal to null; it gets no calls, but the prompt hides.
                if ( (object)highLightObj != null ) {
                    if ( highLightObj != null && highLightObj.GetComponent<HighlightableObject>() != null ) {
                        highLightObj.GetComponent<HighlightableObject>().FlashingOff();
                        DestroyImmediate( highLightObj.GetComponent<HighlightableObject>() );
                    }
                    if ( highLightObj != null )
                        highLightObj.SendMessage( "InforCall" ,false,SendMessageOptions.DontRequireReceiver);
                    highLightObj = null;
                    // The bar is snapped to full size and then shrinks to zero.
                    transform.DOComplete();
                    transform.localScale = new Vector3(1f,1f,1f);
                    transform.DOScale( new Vector3( 0f,0f,0 ),0.2f ).SetEase(Ease.InBack);
                }
            }
        }

        public void NullObjectCheck() {
            int count = 0;
            // The index advances only when nothing is removed, so runs of nulls all go: [null,
            // null, a] removes index 0 twice and keeps a.
            while ( count < enterObject.Count ) {
                if ( enterObject[count] == null ) {
                    enterObject.RemoveAt( count );
                }
                else {
                    count++;
                }
            }
        }

    }
}
