using System.Collections.Generic;

namespace ProjectPub_EB
{
    /// <summary>
    /// A pool of whole numbers start … start+count−1 that are taken out as they are matched.
    /// </summary>
    public class CDataContainer
    {
        public List<int> Data = new List<int>();
        int next = 0;

        public CDataContainer(int start, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Data.Add(start + i);
            }
        }

        public int Content
        {
            get { return Data.Count; }
        }

        /// <summary>
        /// The values in turn, round robin, so Content calls visit each once.
        /// </summary>
        public int ShowData()
        {
            if (next >= Data.Count)
            {
                next = 0;
            }
            return Data[next++];
        }

        public void DataDecrease(int value)
        {
            int i = Data.IndexOf(value);
            if (i >= 0)
            {
                Data.RemoveAt(i);
                if (i < next)
                {
                    next--;
                }
            }
        }
    }
}
