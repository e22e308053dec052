/*
 * Shows the amount of one currency type in a text field, read from GameManager at start and then
 * about once a second.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlbeVex
{
    public class CurrencyUpdate : MonoBehaviour
    {
        public Text text;
        public CurrencyType type;
        float m_delay;
        void Start()
        {
            RefreshText();
        }

        // Update is called once per frame
        void Update()
        {
            m_delay += Time.deltaTime;
            // The accumulated time is reset to 0, not reduced by 1, so the leftover fraction is
            // dropped and the interval runs slightly over one second.
            if (m_delay > 1)
            {
                RefreshText();
                m_delay = 0;
            }
        }

        private void RefreshText()
        {
            text.text = string.Empty + GameManager.GetGameManager().GetCurrencyByType(type);
        }
    }
}
