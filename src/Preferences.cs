using System;

namespace ColonyDefense
{
    /// <summary>
    /// Player settings, written to prefs.dat with XmlSerializer. The defaults apply until the
    /// saved file is loaded, and again whenever it cannot be read.
    /// </summary>
    [Serializable]
    public class Preferences
    {
        public float MusicVolume = 0.8f;
        public float SFXVolume = 1.0f;
        // 0.5 = beginner, 1.0 = normal; enemy health is multiplied by it.
        public float Difficulty = 1.0f;
        public bool FullScreen = false;
        public bool PadInvertX = false;
        public bool PadInvertY = false;
        public int ScreenWidth = 1280;
        public int ScreenHeight = 720;

        public Preferences()
        {
        }
    }
}
