/*
 * Plays a timed clear banner: the panel widens to 1500 while the picture pops in from zero scale,
 * then the picture shrinks at 1.5s, the panel flattens to 10 tall at 2s, and the object destroys
 * itself at 2.5s.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace AlbeVex
{
    public class UIClearUI : MonoBehaviour
    {
        public Image clearpic;
        // Start is called before the first frame update
        private void Start()
        {
            clearpic.transform.localScale =new Vector3();
            Vector2 sdelta = GetComponent<RectTransform>().sizeDelta;
            sdelta.x = 1500f;
            GetComponent<RectTransform>().DOSizeDelta(sdelta,1f);
            clearpic.transform.DOScale(new Vector3(1f,1f,1f),0.5f).SetEase(Ease.OutBack).SetDelay(0.5f);

            sdelta.y = 10f;
            GetComponent<RectTransform>().DOSizeDelta(sdelta,0.5f).SetDelay(2f);
            clearpic.transform.DOScale(new Vector3(0f,0f,0f),0.5f).SetEase(Ease.InBack).SetDelay(1.5f);
            Destroy(gameObject,2.5f);
        }
    }
}
