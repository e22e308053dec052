/*
 * Shows one actor's price and description and, when clicked, spends gems to unlock that actor, or
 * sends the player to the shop if they hold too few gems.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace AlbeVex
{
    public class UIUnlockActor : MonoBehaviour, IPointerClickHandler
    {
        public UIChooseScene choosesc;
        public Text price;
        public Text actordes;
        ActorConfig m_config;
        int m_index;

        public void SetActorInfor(ActorConfig config, int index)
        {
            m_index = index;
            m_config = config;
            // Config and index are stored before this check, so an out-of-range index leaves the
            // texts untouched and also makes later clicks do nothing.
            if (index >= m_config.pricelist.Length)
            {
                return;
            }
            price.text = string.Empty + config.pricelist[index];
            actordes.text = string.Empty + config.actordes[index];
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (m_index >= m_config.pricelist.Length)
            {
                return;
            }
            int cgem = GameManager.GetGameManager().GetCurrencyByType(CurrencyType.Gem);
            if (cgem >= m_config.pricelist[m_index])
            {
                // The price is removed by adding its negative, so 120 gems and a price of 100
                // leave 20.
                GameManager.GetGameManager().AddCurrencyByType(CurrencyType.Gem, -m_config.pricelist[m_index]);
                GameManager.GetGameManager().SetActorState(m_config.actorlist[m_index].GetComponent<Hero>().actorID, 1);
                choosesc.ChangeActor(m_index);
            }
            else
            {
                choosesc.GotuUIShop();
            }
        }
    }
}
