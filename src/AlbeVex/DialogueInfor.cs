/*
 * Shows one dialogue line. SetDialog sets the speaker icon and starts a sequence that types the
 * string into the text over showtime seconds, then fades the text to opaque white over 1.5 s.
 * GetTw returns that sequence so callers can wait on it or stop it; it is null before SetDialog is
 * first called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace AlbeVex
{
    public class DialogueInfor : MonoBehaviour
    {
        public Image icon;
        public Text dialog;
        float st;
        public void SetDialog(Sprite iconpic, string str, float showtime)
        {
            icon.sprite = iconpic;
            st = showtime;
            StartCoroutine("ShowDialog", str);
        }

        Sequence m_tw;
        IEnumerator ShowDialog(string str)
        {
            m_tw = DOTween.Sequence();
            // Unscaled update lets the sequence play even while Time.timeScale is reduced or zero.
            m_tw.SetUpdate(true);

            m_tw.Append(dialog.DOText(str, st, true).SetUpdate(true));
            m_tw.Append(dialog.DOColor(new Color(1, 1, 1, 1), 1.5f).SetUpdate(true));

            yield return m_tw.WaitForCompletion();
        }

        public Sequence GetTw()
        {
            return m_tw;
        }
    }
}
