using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace ColonyDefense
{
    /// <summary>
    /// Selects the storage device and reads and writes stats and preferences as XML in the
    /// ColonyDefense container. Every file method dereferences storageDevice, so a device must be
    /// chosen first.
    /// </summary>
    public class FileUtility
    {
        // Name of the application
        const string AppName = "ColonyDefense";

        // Name of the save file
        const string saveName = "CD-SaveData.dat";

        // Gets true while the app is active and storage can be accessed
        public bool isActive = false;

        // Launch time for use with deferred loading
        private double elapsedStartupTime = 0;

        // Asynchronous object for use with guide
        IAsyncResult guideResult;

        // Object used to verify a storage device is properly selected
        object guideState;

        // true when the shared player profile storage device is ready
        public bool storageDeviceValid = false;

        // Data member to manage the save data location selected by the player
        private StorageDevice storageDevice = null;

        /// <summary>
        /// Set true only when a new save file is created; nothing here clears it.
        /// </summary>
        public bool noPreviousSaveData;

        //this is a reference to statistics, in the game class
        Statistics stats;
        Game1 game;

        //tells if the guide is showing
        bool GuideInProgress;

        

        /// <summary>
        /// stats is shared with the caller. LoadStats fills it in place through PopulateStats, and
        /// GetSaveData returns the same object.
        /// </summary>
        public FileUtility(ref Statistics _stats, Game1 _game)
        {
            stats = _stats;
            game = _game;
        }

        #region setup and game data
        public string GetApplicationPathName()
        {
            if (storageDevice.IsConnected)
            {
                return StorageContainer.TitleLocation;
            }
            return string.Empty;
        }

        public bool SaveExists()
        {
            // There is no try here, so a disconnected device throws to the caller, unlike
            // PreferencesExists, which reports false.
            StorageContainer c = storageDevice.OpenContainer(AppName);
            if (File.Exists(System.IO.Path.Combine(c.Path, saveName)))
            {
                c.Dispose();
                return true;
            }
            else
            {
                c.Dispose();
                return false;
            }
        }
        
        #region saving/loading stats
        public Statistics GetSaveData()
        {
            // A fresh file is written from the current stats, so the defaults in memory become the
            // saved data.
            if (!SaveExists())
            {
                //if we dont have save data, we create it
                //and get some defaults, as stats will be set to default values
                CreateNewSaveGameFile();
            }
            else
            {
                //otherwise we load the data
                LoadStats();
            }
            return stats;
        }

        public void CreateNewSaveGameFile()
        {
            StorageContainer c = storageDevice.OpenContainer(AppName);

            SaveFile sf = new SaveFile();
            sf.PopulateSaveData(ref stats);

            noPreviousSaveData = true;

            string p = System.IO.Path.Combine(c.Path, saveName);

            // FileMode.Create truncates an existing file, replacing the previous save.
            Stream w = File.Open(p, FileMode.Create);

            XmlSerializer xmld = new XmlSerializer(typeof(SaveFile));

            xmld.Serialize(w, sf);

            w.Close();

            c.Dispose();
        }

        #endregion

        #region saving/loading from settings
        public void SavePreferences(Preferences prefs)
        {
            StorageContainer c = storageDevice.OpenContainer(AppName);

            string p = System.IO.Path.Combine(c.Path, "prefs.dat");

            FileStream w = File.Open(p, FileMode.Create);

            XmlSerializer xmld = new XmlSerializer(typeof(Preferences));

            xmld.Serialize(w, prefs);

            w.Close();

            c.Dispose();
        }

        public Preferences LoadPreferences()
        {
            // Any failure during the load falls back to default preferences. The unreadable file
            // is left in place, so the same failure repeats on the next load.
            if (PreferencesExists())
            {
                try
                {
                    using StorageContainer c = storageDevice.OpenContainer(AppName);

                    string p = System.IO.Path.Combine(c.Path, "prefs.dat");

                    using FileStream w = File.Open(p, FileMode.Open);

                    XmlSerializer xmld = new XmlSerializer(typeof(Preferences));

                    object d = xmld.Deserialize(w);

                    Preferences sf = (Preferences)d;

                    w.Close();

                    c.Dispose();

                    return sf;
                }
                catch
                {
                    //if anything goes wrong with the load, we just start a new preferences file
                    return new Preferences();
                }

            }
            return new Preferences();
        }

        public bool PreferencesExists()
        {
            try
            {
                StorageContainer c = storageDevice.OpenContainer(AppName);
                if (File.Exists(System.IO.Path.Combine(c.Path, "prefs.dat")))
                {
                    c.Dispose();
                    return true;
                }
                else
                {
                    c.Dispose();
                    return false;

                }
            }
            catch
            {
                return false;
            }
        }

        #endregion

        public void Update(ref GameTime gameTime)
        {
            // Wait to let graphics initialize
            if (!isActive)
            {
                elapsedStartupTime += gameTime.ElapsedGameTime.TotalSeconds;
                // Prompting is held back for the first two seconds; after that isActive stays
                // true.
                if (elapsedStartupTime > 2.0)
                {
                    isActive = true;
                }
            }

            //Prompt for a device on Windows or if no device has been selected on the Xbox 360
            if (isActive)
            {
                // Checked on every Update while no valid connected device is known and the
                // selector is not already showing, so losing the device brings the selector back.
                if (!GuideInProgress && (!storageDeviceValid || storageDevice == null || !storageDevice.IsConnected))
                {
                    storageDeviceValid = false;
                    GuideInProgress = true;
                    //Only one device can be selected at a time
                    guideState = "Select a storage device";
                    //Begin the guide to selected the desired save game device
                    Guide.BeginShowStorageDeviceSelector(GetDevice, guideState);
                }
            }
        }

        /// <summary>
        /// this is called every time the game decides to save the game automatically
        /// </summary>
        public void SaveStats()
        {
            // Errors are swallowed. The stats in memory are kept, and the next automatic save
            // tries again.
            try
            {
                StorageContainer c = storageDevice.OpenContainer(AppName);

                SaveFile sf = new SaveFile();
                sf.PopulateSaveData(ref stats);

                string p = System.IO.Path.Combine(c.Path, saveName);

                Stream w = File.Open(p, FileMode.Create);

                XmlSerializer xmld = new XmlSerializer(typeof(SaveFile));

                xmld.Serialize(w, sf);

                w.Close();

                c.Dispose();
            }
            catch
            {
                //if anything fails, we go on, and try again next time.
            }
        }
        /// <summary>
        /// this is hopefully only ever called when the game starts
        /// </summary>
        private void LoadStats()
        {
            try
            {
                using StorageContainer c = storageDevice.OpenContainer(AppName);

                string p = System.IO.Path.Combine(c.Path, saveName);

                using FileStream w = File.Open(p, FileMode.Open);


                XmlSerializer xmld = new XmlSerializer(typeof(SaveFile));

                object d = xmld.Deserialize(w);

                SaveFile sf = (SaveFile)d;

                sf.PopulateStats(ref stats);

                w.Close();

                c.Dispose();

                // newGame is cleared only after PopulateStats succeeds. An exception before this
                // leaves it unchanged.
                game.newGame = false;
            }
            catch
            {
                //if nothing else, the game doesnt crash...
            }
        }

        #endregion
        #region specific implementation

        
        
        /// <summary>
        /// The callback invoked by the Guide when the device selection finishes
        /// </summary>
        /// <param name="guideResult">State object that the Guide returns</param>
        void GetDevice(IAsyncResult guideResult)
        {
            // Called by the Guide when selection ends. A cancelled selection returns null, which
            // leaves the device invalid so Update prompts again.
            GuideInProgress = false;
            storageDevice = Guide.EndShowStorageDeviceSelector(guideResult);
            //Check the storage device is valid
            if (storageDevice == null)
            {
                storageDeviceValid = false;
                return;
            }

            //If the save game device is valid set the flag and continue
            storageDeviceValid = true;
        }

        #endregion
    }
}
