/*
 * Presents the three priority limits held at alarmColor.Ack.FromPri[2..4] as a 1-based list of
 * three, and reads and writes straight through to that array. A write is accepted only when it
 * stays strictly between the neighbouring limits; it then also sets the previous state's ToPri to
 * one less. Values out of range are dropped without error.
 */
using System;
using ElleLix.AlarmGrid.UI.Action;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace ElleLix.AlarmGrid.UI.Grid.Properties
{
    /// <summary>
    /// Int list class.
    /// </summary>
    public class IntList2
    {
        private int length = 3;//Internal + Abnormal + Error; count is 3

        public event PropertyEventHandler PropEvent;
        private Int32[] m_Ints;
        AlarmColor alarmColor;
        public IntList2(AlarmColor ac)
        {
            m_Ints = new Int32[length];
            for (int i = 0; i < length; i++)
            {
                m_Ints[i] = 250 * (1 + i);
            }
            alarmColor = ac;

        }
        /// <summary>
        /// Gets item count.
        /// </summary>
        public int Length
        {
            get { return this.length; }
        }
        /// <summary>
        /// Gets and Sets integer value based on index.
        /// </summary>
        public int this[int index]
        {
            get
            {
                // Valid indexes are 1 to 3, and index n reads FromPri[n + 1].
                if ((index < 1) || (index > length))
                    throw new IndexOutOfRangeException();

                return alarmColor.Ack.FromPri[index + 1];
            }
            set
            {
                if ((index < 1) || (index > length))
                {
                    throw new IndexOutOfRangeException();
                }
                //From priority for index is local variable, converting to index of alarmColor.FromPri array: Error + 1
                if (index == length)
                {
                    // The last limit must be above FromPri[3] and below 999.
                    if (value > alarmColor.Ack.FromPri[index] && value < 999)
                    {
                        alarmColor.Ack.FromPri[index + 1] = value;
                        alarmColor.Ack.ToPri[index] = value - 1;


                    }
                }
                else if (index == 1)
                {
                    // The first limit must be above 1 and below FromPri[3]. With FromPri[2..4] =
                    // 250, 500, 750, setting [1] = 300 gives FromPri[2] = 300 and ToPri[1] = 299,
                    // while [1] = 600 is ignored.
                    if (value > 1 && value < alarmColor.Ack.FromPri[index + 2])
                    {
                        alarmColor.Ack.FromPri[index + 1] = value;
                        alarmColor.Ack.ToPri[index] = value - 1;

                    }
                }
                else if (index > 1 && index < length)
                {
                    // A middle limit must lie strictly between FromPri[2] and FromPri[4], the
                    // limits on either side of it.
                    if (value > alarmColor.Ack.FromPri[index] && value < alarmColor.Ack.FromPri[index + 2])
                    {
                        alarmColor.Ack.FromPri[index + 1] = value;
                        alarmColor.Ack.ToPri[index] = value - 1;

                    }
                }

            }
        }
    }
}
