/*
 * A fill bar that follows a target: SetTarget fills the bar, drains it linearly over lifetime,
 * destroys the bar when that time ends and plays a pop-in scale. Each LateUpdate moves it just
 * above the target, and it destroys itself as soon as the target is gone.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace AlbeVex
{
	public class SummonCanvas : MonoBehaviour
	{
		public Image lifepic;
		GameObject m_target=null;

		public void SetTarget(GameObject target,float lifetime)
		{
			lifepic.fillAmount = 1;
			m_target = target;

			lifepic.DOFillAmount (0, lifetime).SetEase(DG.Tweening.Ease.Linear);
			Destroy (this.gameObject,lifetime);
			transform.DOScale (new Vector3 (1, 1, 1), 0.3f).SetEase (DG.Tweening.Ease.OutBack);

			UpdatePostion ();
		}

		public void UpdatePostion()
		{
			if (m_target != null) {
				// The bar sits 0.1 units above the target's position.
				this.transform.position = m_target.transform.position + new Vector3 (0, 0.1f, 0);
			} else {
				Destroy(this.gameObject);
			}
		}

		void LateUpdate()
		{
			UpdatePostion ();
		}
	}
}
