/*
 * Plays a console beep, by default 1000 Hz for 200 ms.
 */
using System;

namespace EvtaDor.Sound
    {
    public class Beeper
        {
        public static void Beep(int frequency = 1000, int duration = 200)
            {
            Console.Beep(frequency, duration);
            }
        }
    }
