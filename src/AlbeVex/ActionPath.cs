using System;
using System.Collections.Generic;

namespace AlbeVex
{
    /// <summary>
    /// The layout of a grid-built level: width x high slots, stored row by row, so slot
    /// (x, y) is at index x + y * width. The minimap draws it and reveals the slots around the
    /// one the hero is in.
    /// </summary>
    public class ActionPath
    {
        private readonly int m_width;
        private readonly int m_high;
        private readonly List<ActionInforBase> m_actions;

        /// <summary>
        /// Every slot must be filled (empty ones with an ActionType.Null slot), so actions holds
        /// exactly width * high entries.
        /// </summary>
        public ActionPath(int width, int high, List<ActionInforBase> actions)
        {
            if (width <= 0 || high <= 0)
            {
                throw new ArgumentException("An action path needs at least one slot.");
            }
            if (actions == null || actions.Count != width * high)
            {
                throw new ArgumentException("An action path of " + width + "x" + high + " needs " + width * high + " slots.");
            }
            m_width = width;
            m_high = high;
            m_actions = new List<ActionInforBase>(actions);
        }

        public List<ActionInforBase> GetActionList()
        {
            return m_actions;
        }

        public int GetActionWidth()
        {
            return m_width;
        }

        public int GetActionHigh()
        {
            return m_high;
        }

        /// <summary>
        /// Indexes of the slots next to index (up, left, down, right) that lie inside the grid.
        /// A new list each call, since callers add to it.
        /// </summary>
        public List<int> GetRoundPoint(int index)
        {
            List<int> round = new List<int>();
            int x = index % m_width;
            int y = index / m_width;
            if (y + 1 < m_high)
            {
                round.Add(index + m_width);
            }
            if (x > 0)
            {
                round.Add(index - 1);
            }
            if (y > 0)
            {
                round.Add(index - m_width);
            }
            if (x + 1 < m_width)
            {
                round.Add(index + 1);
            }
            return round;
        }
    }
}
