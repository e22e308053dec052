/*
 * Removes the animated object on state entry, either after a 0.6-second shrink or at once, and
 * leaves eff for three seconds at its spot.
 */
using DG.Tweening;
using UnityEngine;

namespace AlbeVex
{
	public class DestroyAction : StateMachineBehaviour
	{
		public GameObject eff;
		public SummonType type = SummonType.Scale;
		/// <summary>
		/// Cached so that DestroyObj, which the tween calls back without the animator, knows what
		/// to remove.
		/// </summary>
		GameObject m_obj;
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_obj = animator.gameObject;
			if (type == SummonType.Scale)
			{
				animator.transform.DOScale(Vector3.zero, 0.6f).SetEase(Ease.InBack).OnComplete(DestroyObj);
			}
			else {
				DestroyObj();
			}
		}

		void DestroyObj()
		{
			if (eff != null)
			{
				GameObject effect = Instantiate(eff, m_obj.transform.position, new Quaternion());
				Destroy(effect, 3);
			}
			Destroy(m_obj);
		}
	}
}
