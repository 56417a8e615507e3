/*
 * Supplies process-wide unique tick values and random numbers from one shared Random. Every use of
 * that Random is taken under one lock, since System.Random is not thread-safe. The weighted picker
 * does the main work: the count overload gives it equal weights, and GetRandomBool draws from
 * GetRandomInt.
 */
using System;
using System.Collections.Generic;

namespace BT
{
    /// <summary>
    /// 隨機與唯一值工具
    /// </summary>
    public static class Utility
    {
        private static readonly Random m_Random = new Random();
        private static readonly object m_Lock = new object();
        private static long m_lLastUnique;

        /// <summary>
        /// 每次讀取都是新的值 (依時間遞增, 同一刻多次讀取則加一)
        /// </summary>
        public static long lUnique
        {
            get
            {
                lock (m_Lock)
                {
                    long lNow = DateTime.UtcNow.Ticks;
                    // When two reads fall in the same tick, or the clock steps back, the value
                    // becomes the last one plus one, so results strictly increase. Ticks 100, 100
                    // and 99 give 100, 101 and 102.
                    m_lLastUnique = lNow > m_lLastUnique ? lNow : m_lLastUnique + 1;
                    return m_lLastUnique;
                }
            }
        }

        /// <summary>
        /// min 到 max 的整數, 兩端都包含
        /// </summary>
        public static int GetRandomInt(int min, int max)
        {
            if (min > max)
            {
                int t = min; min = max; max = t;
            }
            lock (m_Lock)
            {
                // The upper bound is widened to long so that max = int.MaxValue still works.
                // NextInt64 excludes its upper bound, which makes max inclusive.
                return (int)m_Random.NextInt64(min, (long)max + 1);
            }
        }

        /// <summary>
        /// a 與 b 之間的小數, a b 順序不拘
        /// </summary>
        public static float GetRandomFloat(float a, float b)
        {
            lock (m_Lock)
            {
                // A reversed pair only makes the step negative, so the result still lies between a
                // and b.
                return a + (b - a) * (float)m_Random.NextDouble();
            }
        }

        public static bool GetRandomBool()
        {
            return GetRandomInt(0, 1) == 1;
        }

        /// <summary>
        /// 從 [0, count) 取 num 個索引; repeat 為 false 時不重複 (最多 count 個)
        /// </summary>
        public static List<int> GetRandomIndex(int count, bool repeat, int num)
        {
            List<int> weights = new List<int>();
            for (int i = 0; i < count; i++)
                weights.Add(1);
            return GetRandomIndex(weights, repeat, num);
        }

        /// <summary>
        /// 依權重取 num 個索引, 權重 0 的不會被取到; repeat 為 false 時不重複
        /// </summary>
        public static List<int> GetRandomIndex(List<int> weights, bool repeat, int num)
        {
            List<int> pWeights = new List<int>();
            long lTotal = 0;
            foreach (int w in weights)
            {
                pWeights.Add(w > 0 ? w : 0);
                lTotal += w > 0 ? w : 0;
            }

            List<int> pResult = new List<int>();
            // Negative weights count as 0. Without repeat, the loop also stops once every positive
            // weight is used, so fewer than num indexes can come back.
            while (pResult.Count < num && lTotal > 0)
            {
                long lPick;
                lock (m_Lock)
                {
                    lPick = m_Random.NextInt64(lTotal);
                }
                int nIndex = 0;
                // Walks the cumulative weights. With weights 2, 0, 3 and lPick 3, it subtracts 2,
                // then 0, and stops at index 2. A zero weight is always stepped over because lPick
                // is never negative.
                while (lPick >= pWeights[nIndex])
                {
                    lPick -= pWeights[nIndex];
                    nIndex++;
                }
                pResult.Add(nIndex);
                if (!repeat)
                {
                    lTotal -= pWeights[nIndex];
                    pWeights[nIndex] = 0;
                }
            }
            return pResult;
        }
    }
}
