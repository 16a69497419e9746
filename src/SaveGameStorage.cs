#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
#endregion

namespace DordeRa
{
    /// <summary>
    /// Stores and allows saving and loading of information about the game
    /// </summary>
    public class SaveGameStorage
    {
        /// <summary>
        /// The data we default to when we cant load actual data
        /// </summary>
        private SaveGame defaultData;
        public SaveGame DefaultData
        {
            get { return defaultData; }
        }

        /// <summary>
        /// All of the persistant data that we would like to store
        /// </summary>
        private SaveGame gameData;
        public SaveGame GameData
        {
            get { return gameData; }
            set { gameData = value; }
        }

        /// <summary>
        /// The name of the container to load the data file from
        /// </summary>
        private string containerName;

        /// <summary>
        /// The name of the file to load
        /// </summary>
        private string fileName;

        /// <summary>
        /// The storage device to save the data to.
        /// </summary>
        private StorageDevice device;
        public StorageDevice Device
        {
            get { return device; }
            set { device = value; }
        }

        /// <summary>
        /// Are we allowed to save?
        /// </summary>
        private bool saveData;

        /// <summary>
        /// Create our basic storage data
        /// </summary>
        public SaveGameStorage()
        {
            // Empty score arrays and lastLevelIndex -1 mean no level completed yet.
            defaultData = new SaveGame();
            defaultData.combos = new int[0];
            defaultData.timesRemaining = new float[0];
            defaultData.lastLevelIndex = -1;
            // "s" matches the Standard controller default.
            defaultData.contType = "s";
            // Used until a load replaces it, so scores and preferences work with saving off too.
            gameData = defaultData;
            containerName = "Audiball";
            fileName = "AudiballSave.xml";
            // Cleared for the session once the player declines or dismisses device selection.
            saveData = true;
        }

        /// <summary>
        /// Asynch call to select the device and then save
        /// </summary>
        /// <param name="result"></param>
        private void asynchSaveData(IAsyncResult result)
        {
            // Null means the player closed the selector without a device, which turns saving off.
            device = Guide.EndShowStorageDeviceSelector(result);
            if (device == null)
            {
                saveData = false;
                return;
            }
            Save();
        }

        /// <summary>
        /// Asynch call to load the device if it does not exist
        /// </summary>
        /// <param name="result"></param>
        private void asynchLoadData(IAsyncResult result)
        {
            device = Guide.EndShowStorageDeviceSelector(result);
            if (device == null)
            {
                saveData = false;
                return;
            }
            // Retries the load now that a device is set.
            Load();
        }

        /// <summary>
        /// Call back for when the alert dialog is done
        /// </summary>
        /// <param name="result"></param>
        public void alertDone(IAsyncResult result)
        {
            // The state was passed as the async state when the box was shown, telling which
            // operation to resume.
            AlertStates state = (AlertStates)(result.AsyncState);

            // Button 0 is "Select a new storage device"; any other result stops saving.
            if (Guide.EndShowMessageBox(result) == 0)
            {
                if (state == AlertStates.Save)
                {
                    while (Guide.IsVisible) ; //Make sure we arent allready in the process of picking a device
                    // Only one guide screen may be open at a time, so this spins until the message
                    // box is gone.
                    Guide.BeginShowStorageDeviceSelector(asynchSaveData, null);
                }
                else
                {
                    while (Guide.IsVisible) ; //Make sure we arent allready in the process of picking a device
                    Guide.BeginShowStorageDeviceSelector(asynchLoadData, null);
                }

            }
            else
            {
                saveData = false; //They selected cancel, so no more saving
            }
        }

        /// <summary>
        /// Saves the player's game data
        /// </summary>
        private void Save()
        {
            // Trial mode never writes data, although scores still change in memory.
            if (saveData && !Guide.IsTrialMode)
            {
                // Only writes when a device is present and still plugged in; otherwise asks for a
                // new one.
                if (device != null && device.IsConnected)
                {
                    StorageContainer container = device.OpenContainer(containerName);
                    try
                    {
                        string filename = Path.Combine(container.Path, fileName);
                        // FileMode.Create replaces the whole previous save file.
                        FileStream stream = File.Open(filename, FileMode.Create);
                        try
                        {
                            XmlSerializer saver = new XmlSerializer(typeof(SaveGame));

                            saver.Serialize(stream, gameData);
                        }
                        finally
                        {
                            stream.Close();
                        }
                    }
                    finally
                    {
                        container.Dispose();
                    }
                }
                else if (device == null)
                {
                    Guide.BeginShowStorageDeviceSelector(asynchSaveData, null);
                }
                else
                {
                    String[] options = { "Select a new storage device.", "Continue without saving." };
                    Guide.BeginShowMessageBox(DordeRaGame.Player,
                      "Storage Device Removed!",
                      "The selected storage device has been removed. Would you like to select a new one? " +
                      "This will overwrite any Audiball data on the device. Not selecting a new storage device " +
                      "will disable saving for this session.",
                      options, 0, MessageBoxIcon.Alert,
                      alertDone, AlertStates.Save);
                }
            }
        }

        /// <summary>
        /// Loads the player's game data
        /// </summary>
        public void Load()
        {
            // Once saving is off, loading is skipped too and gameData keeps its current value.
            if (saveData)
            {
                if (device != null && device.IsConnected)
                {
                    StorageContainer container = device.OpenContainer(containerName);
                    try
                    {
                        string filename = Path.Combine(container.Path, fileName);

                        //Load data to default
                        if (!File.Exists(filename))
                        {
                            // gameData then shares the defaultData instance, so later score updates
                            // also change the defaults.
                            gameData = defaultData;
                        }

                        FileStream stream = File.Open(filename, FileMode.OpenOrCreate, FileAccess.Read);
                        XmlSerializer loader = new XmlSerializer(typeof(SaveGame));
                        try {
                            gameData = (SaveGame)loader.Deserialize(stream);
                        } catch (InvalidOperationException e) {//If the contruct is wrong, no save data was loaded
                            Console.WriteLine("Exception in Load Save!");
                            Console.WriteLine(e.Message);
                            gameData = defaultData;
                        } finally {
                            stream.Close();
                        }
                    }
                    finally
                    {
                        container.Dispose();
                    }
                } 
                else if (device == null)
                {
                    Guide.BeginShowStorageDeviceSelector(asynchLoadData, null);
                }
                else
                {
                    String[] options = { "Select a new storage device.", "Continue without saving." };
                    Guide.BeginShowMessageBox(DordeRaGame.Player,
                      "Storage Device Removed!",
                      "The selected storage device has been removed. Would you like to select a new one? " +
                      "This will overwrite any Audiball data on the device. Not selecting a new storage device " +
                      "will disable saving for this session.",
                      options, 0, MessageBoxIcon.Alert,
                      alertDone, AlertStates.Load);
                }
            }
        }
        /// <summary>
        /// Saves preferences for controller
        /// </summary>
        public void savePreferences()
        {
            // Any other type leaves contType unchanged but still saves.
            if (DordeRaGame.Settings.controllerType == Settings.ControllerType.Guitar)
            {
                gameData.contType = "g";
            }
            else if (DordeRaGame.Settings.controllerType == Settings.ControllerType.Standard)
            {
                gameData.contType = "s";
            }
            Save();
        }
        /// <summary>
        /// Saves a level's score gained
        /// </summary>
        /// <param name="combo">the combo size</param>
        /// <param name="timeRemaining">the time left</param>
        /// <param name="levelIndex">The level index</param>
        public void saveLevel(int combo, float timeRemaining, int levelIndex)
        {
            // Tracks the highest level index ever saved, not the most recent one.
            if (levelIndex > gameData.lastLevelIndex)
            {
                gameData.lastLevelIndex = levelIndex;
            }
            // Arrays grow to levelIndex + 1; e.g. with length 2 and index 4, slots 2 and 3 get 0
            // and slot 4 gets the new values.
            if (levelIndex > gameData.combos.Length - 1)
            {
                int[] newCombo = new int[levelIndex + 1];
                for (int i = 0; i < newCombo.Length; i++)
                {
                    // Copies existing entries so earlier best scores survive the resize.
                    if (gameData.combos.Length != 0 && i < gameData.combos.Length)
                    {
                        newCombo[i] = gameData.combos[i];
                    }
                    else
                    {
                        newCombo[i] = 0;
                    }
                }
                // A level seen for the first time stores its values directly with no comparison.
                newCombo[levelIndex] = combo;
                gameData.combos = newCombo;
                float[] newTimes = new float[levelIndex + 1];
                for (int i = 0; i < newTimes.Length; i++)
                {
                    if (gameData.timesRemaining.Length != 0 && i < gameData.timesRemaining.Length)
                    {
                        newTimes[i] = gameData.timesRemaining[i];
                    }
                    else
                    {
                        newTimes[i] = 0;
                    }
                }
                newTimes[levelIndex] = timeRemaining;
                gameData.timesRemaining = newTimes;
            }
            else
            {
                // Known levels keep the best of each value separately, so combo and time may come
                // from different runs.
                if (combo > gameData.combos[levelIndex])
                {
                    gameData.combos[levelIndex] = combo;
                }
                if (timeRemaining > gameData.timesRemaining[levelIndex])
                {
                    gameData.timesRemaining[levelIndex] = timeRemaining;
                }
            }

            // Every call tries to save, which may open the device selector.
            Save();
        }
    }
}
