/*
 * Controls the global time scale. ScaleTime queues a slowdown driven by a curve. Each frame,
 * Update removes expired entries, takes the lowest current value (never above 1), multiplies it by
 * the base time and writes the result to Time.timeScale, scaling fixedDeltaTime to match. Entries
 * measure their age in real time, so the slowdown does not stretch its own duration. The manager
 * is created on first use and kept across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlbeVex
{
	public class TimeScalePara
	{
		public float deltetime;
		public AnimationCurve curve;
		public TimeLayer tl;


		private float m_startTime;

		public TimeScalePara()
		{
			m_startTime = Time.realtimeSinceStartup;
		}

		public bool TimeEnd()
		{
			// Age is real time since construction, so it is unaffected by Time.timeScale.
			float delta = Time.realtimeSinceStartup - m_startTime;
			if (delta >= deltetime)
				return true;
			return false;
		}

		public float GetValue()
		{
			float delta = Time.realtimeSinceStartup - m_startTime;
			if (delta < deltetime) {
				// The curve is read at normalized progress, e.g. with deltetime 2 and 0.5 s
				// elapsed it is read at 0.25.
				return curve.Evaluate (delta / deltetime);
			}
			// Once finished, the entry returns the neutral value 1.
			return 1;

		}

	}
	public class TimeManager:MonoBehaviour
	{
			
		static TimeManager g_timemanager=null;
		public static TimeManager GetIns(){
			if (g_timemanager == null) {
				GameObject go = new GameObject ("TimeManager");
				GameObject.DontDestroyOnLoad (go);
				g_timemanager=go.AddComponent<TimeManager> ();
			}
			return g_timemanager;
		}

		List<TimeScalePara> m_timescalelist;
		// Use this for initialization
		void Awake ()
		{
			m_timescalelist = new List<TimeScalePara> ();
			m_baseTime = 1;
		}
	
		// Update is called once per frame
		void Update ()
		{
			Time.timeScale = m_baseTime*GetScaleTime ();

			// 0.02 is the physics step at normal speed. Scaling it keeps the number of physics
			// steps per real second constant, e.g. timeScale 0.5 gives 0.01.
			Time.fixedDeltaTime=0.02f*Time.timeScale;
		}

		float GetScaleTime(){
			// Starting at 1 means curve values above 1 cannot speed time up, and an empty list
			// gives a scale of 1.
			float scale=1;
			for(int i=0;i<m_timescalelist.Count;)
			{
				if (m_timescalelist [i].TimeEnd () == true) {
					m_timescalelist.RemoveAt (i);
					// The index is not advanced, so the entry that shifts into slot i is checked
					// next.
					continue;
				}
				float curveValue=m_timescalelist [i].GetValue ();
				if (scale>curveValue) {
					scale = curveValue;
				}
				i++;
			}
			return scale;
		}

		public void ScaleTime(float deltime,AnimationCurve cv,TimeLayer tl)
		{
			TimeScalePara tsp = new TimeScalePara ();
			tsp.curve = cv;
			tsp.deltetime = deltime;
			tsp.tl = tl;
			m_timescalelist.Add (tsp);
		}

		public void SetBaseTime(float bt)
		{
			m_baseTime = bt;
		}

		float m_baseTime = 1;
	}
}
