/*
 * Sets a material colour property to startColor, then chains DOTween colour tweens through
 * toColorList in order, each lasting the matching todelay seconds.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 挂在需要变色的VFX上。
/// 用tween ，通过变换不同color即切换颜色
/// </summary>
public class MeshFade : MonoBehaviour {

	public string colorprop;
	public Color startColor;
	public Color[] toColorList;
	public float[] todelay;

	// Use this for initialization
	void Start () 
	{
		GetComponent<MeshRenderer>().material.SetColor(colorprop, startColor);
		Sequence seq = DOTween.Sequence();
		for (int i = 0; i < toColorList.Length; i++)
		{
			// todelay needs at least as many entries as toColorList, because index i gives the
			// duration of the move to colour i.
			seq.Append(GetComponent<Renderer>().material.DOColor(toColorList[i], colorprop, todelay[i]));
		}
	}
}
