/*
 * Base component for a gun's firing behaviour: per-star arrays hold clip size, reload delay and
 * fire delay, and the virtual fire methods return false or -1 until a subclass overrides them.
 * Star-dependent getters read the star level from the sibling GunAttribute's GunData and index the
 * arrays with level minus one, while the Get*(starlevel) helpers take a zero-based index.
 * Reloading uses a flag: StartReloadGun sets m_isReaload, and OnReloadGun later clears it and
 * restores m_shootdelay.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
    public class GunShootBase : MonoBehaviour
    {

        public string shootModeDes;

		public float startShootDelay;
		//弹夹数量
		public int[] clipNumber;
		public float [] reloadDelay;
		//fire delay
		public float [] gunShootDelay;

		//实际射速
		protected float m_shootdelay;
		protected bool m_isReaload = false;
		protected bool m_isOffhand = false;

		//射击时人物减速
		[Range(0.0f,1)]
		public float moveSpeedReduction = 1;

		/// <summary>
		/// Clip size for the current star scaled by 1 + CLIP_ADD and truncated: 30 clips with a
		/// 0.25 bonus give 37.5, cast to 37. The star level must be at least 1.
		/// </summary>
		public int CurrectClips
		{
			get{
				float bonus = (1 + AttributeConfig.GetIns().GetAttributeByType(AttributeType.CLIP_ADD));
				int clip = clipNumber[GetComponent<GunAttribute>().GunData.gunStarsLevel - 1];
				clip = (int)(clip * bonus);
				return clip;
			}
		}

        // Use this for initialization
        void Start()
        {



        }

        /// <summary>
        /// 开火
		/// open fire
        /// </summary>
        /// <param name="shooter">Shooter.</param>
		/// <param name="adddelay">Add delay.</param>
        public virtual bool OpenFire(GameObject shooter,float adddelay)
        {
            return false;
        }

        /// <summary>
        /// 关闭火力
        /// </summary>
        /// <param name="shooter">Shooter.</param>
        public virtual bool CloseFire(GameObject shooter)
        {
			return false;
        }

		/// <summary>
		/// 远程手左右开弓时
		/// </summary>
		public virtual bool CancelFire(GameObject shooter)
		{
			return false;
		}

        /// <summary>
        /// 劈砍攻击
        /// </summary>
        /// <param name="shooter">Shooter.</param>
		/// <param name="adddelay">Add delay.</param>
		public virtual bool SlashAttack(GameObject shooter,float adddelay)
        {
            return false;
        }

		//进度条使用----------

		/// <summary>
		/// 持续使用武器
		/// </summary>
		/// <param name="shooter">Shooter.</param>
		public virtual void Hold(GameObject shooter, float adddelay)
		{
		}


		/// <summary>
		/// 最大间隔
		/// </summary>
		/// <returns>The shoot time.</returns>
		public virtual float GetShootTime()
		{
			return -1;
		}

		public void OnReloadGun () {
			// Does nothing unless StartReloadGun ran first; restores m_shootdelay from the fire
			// delay of the current star.
			if (m_isReaload) {
                int gunStarLevel = GetComponent<GunAttribute>().GunData.gunStarsLevel;
				m_shootdelay = gunShootDelay[gunStarLevel -1] ;
				m_isReaload=false;
			}
		}

		public void StartReloadGun(bool playvoice)
		{
			// Repeated calls during a reload neither restart it nor replay the sound.
			if (!m_isReaload) {
				m_isReaload = true;
				if(playvoice)
					GetComponent<AudioSource> ().PlayOneShot (GetComponent<GunBase> ().reload);
			}
		}

		public float GetReloadDelay()
		{
			int gunStarLevel = GetComponent<GunAttribute>().GunData.gunStarsLevel;
			return reloadDelay [gunStarLevel - 1];
		}

		public int GetMaxClipsNum()
		{
			int gunStarLevel = GetComponent<GunAttribute>().GunData.gunStarsLevel;
			return clipNumber[gunStarLevel - 1];
		}

		public int GetClipNumber(int starlevel)
		{
			// Zero-based star index limited to 0 through 4; out of range gives 0 here, -1 from
			// GetShootDelay and 0 from GetReloadSpeed.
			if (starlevel >= 0 && starlevel < 5) {
				return clipNumber [starlevel];
			}
			return 0;
		}

		public float GetShootDelay(int starlevel)
		{
			if (starlevel >= 0 && starlevel < 5) {
				return gunShootDelay [starlevel];
			}
			return -1f;
		}

		public float GetReloadSpeed(int starlevel)
		{
			if (starlevel >= 0 && starlevel < 5) {
				return reloadDelay [starlevel];
			}
			return 0;
		}

		/// <summary>
		/// 获取枪械性能情况
		/// </summary>
		public List<GunDes> GetShootDes(int starlevel)
		{
			// One-based star level, clamped so 0 or below reads the first entry.
			int i = starlevel - 1;
			if (i < 0)
				i = 0;
			List<GunDes> res = new List<GunDes> ();
			GunDes item;
			item = new GunDes();
			item.name = TextConfig.GetIns().GetText(385);
			item.valuef = clipNumber[i];
			item.maxvalue=GunManager.GetIns().maxGunCapacity;
			item.valuestr =item.valuef.ToString();
			res.Add (item);
			item = new GunDes();
			item.name = TextConfig.GetIns().GetText(386);
			// The bar value is reloads per second while the text shows the delay: a delay of 2
			// gives valuef 0.5 and text 2.00.
			item.valuef=1f/reloadDelay [i];
			item.maxvalue=GunManager.GetIns().maxReloadSpeed;
			item.valuestr = reloadDelay[i].ToString("f2");
			res.Add (item);
			return res;
		}
    }
}
