/*
 * Plays a sound file through one shared MediaPlayer, so each call reopens the same player with the
 * new file.
 */
using System;
using System.IO;

using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.IO.IsolatedStorage;


namespace EvtaDor.Sound
    {
    public class UtilsSound01
        {
        static MediaPlayer mplayer = new MediaPlayer();

        public static void PlaySound(string filePathName)
            {
            if (string.IsNullOrWhiteSpace(filePathName))
                return;

            // Blank paths and missing files are ignored, and any exception from opening or playing
            // is swallowed, so callers never see an error.
            try
                {
                if (File.Exists(filePathName))
                    {
                    mplayer.Open(new Uri(filePathName, UriKind.Absolute));
                    mplayer.Play();
                    }
                }
            catch
                { }
            }
        }
    }
