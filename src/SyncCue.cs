using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace DordeRa
{
    /// <summary>
    /// Class to contain all of the information about a cue that will be synced to
    /// the background cue
    /// </summary>
    public class SyncCue
    {
        #region Properties

        /// <summary>
        /// The cue name which we will use to play the cue
        /// </summary>
        protected string cueName;
        /// <summary>
        /// Name used to fetch a fresh cue after each stop.
        /// </summary>
        public string CueName { get { return cueName; } }

        /// <summary>
        /// The actual cue itself
        /// </summary>
        protected Cue mainCue;
        public Cue MainCue { get { return mainCue; } }

        /// <summary>
        /// The type of sync that this cue does
        /// </summary>
        protected SoundManager.SyncType syncType;
        public SoundManager.SyncType SyncType { get { return syncType; } }

        /// <summary>
        /// The amount of meters that are right now or were active when this cue started
        /// </summary>
        protected int comboCount;
        public int ComboCount { get { return comboCount; } }

        /// <summary>
        /// Is this cue currently playing
        /// </summary>
        protected bool isPlaying;
        public bool IsPlaying { get { return isPlaying; } }
        #endregion Properties

        #region Initialization
        /// <summary>
        /// A cue is fetched at construction, so SoundManager must be ready before any SyncCue is
        /// built.
        /// </summary>
        public SyncCue(string cueName)
        {
            this.cueName = cueName;
            mainCue = SoundManager.GetCue(cueName);
            isPlaying = false;
        }
        #endregion

        /// <summary>
        /// Plays this cue.
        /// </summary>
        public void Play()
        {
            // Guards against playing twice; after Pause the paused cue is resumed.
            if (mainCue.IsPaused)
                mainCue.Resume();
            else if (!isPlaying)
                mainCue.Play();
            isPlaying = true;
        }

        public void Stop()
        {
            // A cue cannot be replayed once stopped, so it is disposed and replaced with a new one
            // from the same name, also when it has finished on its own; a paused or never-started
            // cue is left as is.
            if (isPlaying || mainCue.IsPlaying)
            {
                SoundManager.Stop(mainCue);
                isPlaying = false;
                mainCue.Dispose();
                mainCue = SoundManager.GetCue(cueName);
            }
        }

        public void Pause()
        {
            if (isPlaying)
            {
                mainCue.Pause();
                isPlaying = false;
            }
        }

    }
}
