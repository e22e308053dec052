/*
 * Makes the attached Text pulse by tweening its colour to fully transparent over two seconds and
 * back again, without end.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CommonFun
{ 
    /// <summary>
    /// UGui 的渐变显示动画
    /// </summary>
    public class SeFade : MonoBehaviour
    {
        public Sprite fadesprite;
        public AnimationCurve fade;
		public float speed;
		public float maxTime;

		private Color basecolor;
		private float m_delay;
		// Use this for initialization
		void Start () {
			basecolor = this.GetComponent<Text>().color;
			Color end = basecolor;
			end.a = 0;
			// A loop count of -1 repeats forever, and Yoyo plays every other pass in reverse, so
			// alpha returns to the starting colour.
			GetComponent<Text>().DOColor(end, 2).SetLoops(-1, LoopType.Yoyo);
		}

		void Update ()
		{
		}

    }
}
