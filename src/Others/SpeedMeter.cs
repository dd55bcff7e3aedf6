/*
 * Measures an event rate. Count is called once per event, and on every CountNax-th call
 * GetActualSpeed divides CountNax by the seconds since the previous measurement. The first call
 * measures at once, against construction time, because countActual starts at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvtaDor.Others
{
    public class SpeedMeter
    {
        private int countMax = 50;
        private int countActual = 0;

        public int CountActual { get { return countActual; } }

        public int CountNax { get { return countMax; } set { countMax = value; } }
        public float Speed { get; private set; }
        public float SpeedEverage { get; private set; }
        public int EverageValues { get; set; }

        private DateTime dateTimeLast = DateTime.Now;

        public bool Count()
        {
            if (--countActual > 0)
            {
                return false;
            }

            countActual = countMax;

            GetActualSpeed();

            if (EverageValues > 0)
            {
                while (everages.Count > EverageValues)
                {
                    everages.RemoveAt(0);
                }
                everages.Add(Speed);
                // With EverageValues above 0, the new Speed joins a short list of recent speeds,
                // and SpeedEverage is their plain mean.
                SpeedEverage = everages.Sum(sum => sum) / everages.Count;
            }

            return true;
        }

        List<float> everages = new List<float>();


        /// This function count actual speed in values/sec(s).
        public float GetActualSpeed()
        {
            // CountNax 50 over 2 elapsed seconds gives 25 per second. Calling this directly also
            // resets the reference time.
            TimeSpan elapsed = DateTime.Now - dateTimeLast;
            dateTimeLast = DateTime.Now;

            Speed = (float)((float)countMax / elapsed.TotalSeconds);
            return Speed;
        }
    }
}
