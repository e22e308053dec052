using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
    /// <summary>
    /// The boss warning banner shown for the first seconds of a boss fight (driven by
    /// UIBossLifeBar): the boss's id and the picture of its map group pop in, then fold away.
    /// </summary>
    public class UIBossShow : MonoBehaviour
    {
        public RectTransform board;
        public Text bossname;
        public Image bosspic;
        /// <summary>
        /// Picture per map group; groups past the end keep the current picture.
        /// </summary>
        public Sprite[] grouppics;

        public void ShowBoss(int group, string actorId)
        {
            gameObject.SetActive(true);
            bossname.text = actorId;
            if (grouppics != null && group >= 0 && group < grouppics.Length && grouppics[group] != null)
            {
                bosspic.sprite = grouppics[group];
            }
            board.DOKill(true);
            board.localScale = new Vector3(1, 0, 1);
            board.DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
        }

        public void HideBoss()
        {
            board.DOKill(true);
            board.DOScale(new Vector3(1, 0, 1), 0.3f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(HideEnd);
        }

        void HideEnd()
        {
            gameObject.SetActive(false);
            board.localScale = new Vector3(1, 1, 1);
        }
    }
}
