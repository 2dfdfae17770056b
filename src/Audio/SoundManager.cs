/*
 * Loads an XACT audio project and plays music, menu sounds and gameplay sounds through it, keeping
 * track of the cues it starts. One-shot effects go into one shared list. The two positional loops,
 * flame and stasis, each go into their own list, with a separate emitter and listener for every
 * sound. Update is meant to run each frame: it points each loop's listener at the camera, then
 * disposes and drops any tracked cue that has stopped. Apart from StopMusic, Update is the only
 * place tracked cues are freed. The engine itself is pumped only in the constructor and in
 * EngineUpdate's loop, and volume is set per XACT category: one for music and nine for effects.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ColonyDefense.Audio
{
    public class SoundManager
    {
        /// <summary>
        /// One positional stasis loop. Its spawn position is both where the emitter sits and the
        /// key that StopStasisSounds matches against. Its cue is disposed by Update once stopped,
        /// or by StopMusic.
        /// </summary>
        class StasisSound
        {
            /// <summary>
            /// PlayGamePlaySFX assigns the emitter and listener. The emitter stays at the spawn
            /// position, while Update rewrites the listener from the camera on every frame that the
            /// cue plays.
            /// </summary>
            public AudioEmitter emmiter;
            public AudioListener listener;
            public Vector3 position;
            public Cue cue;
            /// <summary>
            /// Leaves the emitter and listener null, so they must be set before the entry is added
            /// to a list that Update walks. Update dereferences the listener of every playing
            /// entry.
            /// </summary>
            public StasisSound(Vector3 _position, Cue _cue)
            {
                position = _position;
                cue = _cue;
            }
        }


        /// <summary>
        /// Same shape as StasisSound, for the SFX_FT_FlameLoop cue. It is kept in a separate list
        /// so that StopFlameBurn and StopStasisSounds each stop only their own kind.
        /// </summary>
        class FlameBurn
        {
            public AudioEmitter emmiter;
            public AudioListener listener;
            public Vector3 position;
            public Cue cue;
            /// <summary>
            /// As with StasisSound, the emitter and listener start null and PlayGamePlaySFX fills
            /// them before adding the entry to flameBurns.
            /// </summary>
            public FlameBurn(Vector3 _position, Cue _cue)
            {
                position = _position;
                cue = _cue;
            }
        }


        /// <summary>
        /// One-shot cues started by PlayGamePlaySFX and PlayMenuSFX. StopAllSfx stops these, and
        /// Update disposes and removes each one once it reports IsStopped.
        /// </summary>
        List<Cue> activeCues;
        /// <summary>
        /// Stasis loops, in start order. Entries leave only through Update after their cue stops,
        /// or all at once in StopMusic.
        /// </summary>
        List<StasisSound> stasisSounds;
        /// <summary>
        /// Flame loops, handled exactly like stasisSounds but stopped through StopFlameBurn.
        /// </summary>
        List<FlameBurn> flameBurns;


        /// <summary>
        /// Every bank and category below is created from this engine. Update does not pump it.
        /// </summary>
        AudioEngine audioEngine;
        SoundBank menuSoundBank;
        SoundBank gameplaySoundBank;
        WaveBank menuWaveBank;
        WaveBank gameplayWaveBank;
        WaveBank bgMusicWaveBank;
        ContentManager content;

        /// <summary>
        /// Looked up by the name the XACT project gives it. SetMusicVolume and StopMusic act on
        /// this category.
        /// </summary>
        AudioCategory musicCategory;
        /// <summary>
        /// The project's "Default" category. SetSFXVolume sets it together with the eight named
        /// effect categories below.
        /// </summary>
        AudioCategory sfxCategory;

        /// <summary>
        /// Extra effect categories from the project. In this class they are only read by
        /// SetSFXVolume, which gives them all the same volume.
        /// </summary>
        AudioCategory IND_DY_Boss;
        AudioCategory IND_OW_Impact;
        AudioCategory IND_OW_Shot;
        AudioCategory IND_Twr_Place;
        AudioCategory IND_Twr_Sell;
        AudioCategory IND_Twr_Upgrade;
        AudioCategory LoopingSFX;
        AudioCategory ColonyHit;
        /// <summary>
        /// The ref parameter is only read and stored, so the caller's variable is never reassigned.
        /// Audio files are opened by relative path rather than through the ContentManager.
        /// </summary>
        public SoundManager(ref ContentManager _content)
        {
            content = _content;

            // The global settings file is loaded first, because every bank and category below is
            // created against this engine.
            audioEngine = new AudioEngine("Content/Audio/Default.xgs");


            // The four-argument WaveBank overload makes a streaming wave bank, read from disk in
            // packets instead of being loaded whole. Here the offset is 0 and the packet size is
            // 32.
            bgMusicWaveBank = new WaveBank(audioEngine, "Content/Audio/BGMusic.xwb", 0, 32);
            // Menu and gameplay each get a sound bank, which holds the cue definitions, paired
            // with an in-memory wave bank. All cue names used later are looked up in one of these
            // two sound banks.
            menuSoundBank = new SoundBank(audioEngine, "Content/Audio/Menu.xsb");
            menuWaveBank = new WaveBank(audioEngine, "Content/Audio/Menu.xwb");


            // The gameplay bank serves every PlayGamePlaySFX cue, GetSfxCue, and all music tracks
            // except the three menu-side ones.
            gameplaySoundBank = new SoundBank(audioEngine, "Content/Audio/Gameplay.xsb");
            gameplayWaveBank = new WaveBank(audioEngine, "Content/Audio/Gameplay.xwb");

            
            // GetCategory takes the category names exactly as the XACT project writes them. A
            // category renamed in the project has to be renamed here too.
            musicCategory = audioEngine.GetCategory("Music");
            sfxCategory = audioEngine.GetCategory("Default");

            IND_DY_Boss = audioEngine.GetCategory("IND_DY_Boss");
            IND_OW_Impact = audioEngine.GetCategory("IND_OW_Impact");
            IND_OW_Shot = audioEngine.GetCategory("IND_OW_Shot");
            IND_Twr_Place = audioEngine.GetCategory("IND_Twr_Place");
            IND_Twr_Sell = audioEngine.GetCategory("IND_Twr_Sell");
            IND_Twr_Upgrade = audioEngine.GetCategory("IND_Twr_Upgrade");
            // The lookup names do not always match the field names: LoopingSFX reads "Looping SFX"
            // and ColonyHit reads "Colony Hit", with spaces.
            LoopingSFX = audioEngine.GetCategory("Looping SFX");
            ColonyHit = audioEngine.GetCategory("Colony Hit");
            // The lists and the music map are built before the closing engine pump, so every
            // public method can be called as soon as construction returns.
            stasisSounds = new List<StasisSound>();
            flameBurns = new List<FlameBurn>();
            activeCues = new List<Cue>();
            // Maps each music value to the cue of the same name. PlayMenuMusic and
            // PlayGamePlayMusic index it directly, so a value with no entry throws
            // KeyNotFoundException. Adding the same key twice would throw at construction.
            GamePlayMusicDict = new Dictionary<GamePlayMusic, string>();
            GamePlayMusicDict.Add(GamePlayMusic.Music_Gameplay1, "Music_Gameplay1");
            GamePlayMusicDict.Add(GamePlayMusic.Music_Gameplay2, "Music_Gameplay2");
            GamePlayMusicDict.Add(GamePlayMusic.Music_Gameplay3, "Music_Gameplay3");
            GamePlayMusicDict.Add(GamePlayMusic.Music_Gameplay4, "Music_Gameplay4");
            GamePlayMusicDict.Add(GamePlayMusic.Music_Gameplay5, "Music_Gameplay5");
            GamePlayMusicDict.Add(GamePlayMusic.Music_Gameplay6, "Music_Gameplay6");
            GamePlayMusicDict.Add(GamePlayMusic.Music_Gameplay7, "Music_Gameplay7");
            GamePlayMusicDict.Add(GamePlayMusic.Music_Gameplay8, "Music_Gameplay8");
            GamePlayMusicDict.Add(GamePlayMusic.Music_MissionBrief, "Music_MissionBrief");
            GamePlayMusicDict.Add(GamePlayMusic.Music_EndGameCredits, "Music_EndGameCredits");
            GamePlayMusicDict.Add(GamePlayMusic.Music_MenuTheme, "Music_MenuTheme");
            GamePlayMusicDict.Add(GamePlayMusic.Music_PlanetSelectionScreen, "Music_PlanetSelectionScreen");
            // One pump of the engine before any cue can be requested.
            audioEngine.Update();
        }
        /// <summary>
        /// Declared after the constructor but assigned inside it; field order in the class has no
        /// effect on that.
        /// </summary>
        Dictionary<GamePlayMusic, string> GamePlayMusicDict;


        /// <summary>
        /// Pumps the audio engine forever, sleeping 60 ms between calls, which is roughly 16
        /// updates per second. It never returns, so a caller blocks for good unless it runs this on
        /// a thread of its own.
        /// </summary>
        public void EngineUpdate()
        {
            while (true)
            {
                audioEngine.Update();
                System.Threading.Thread.Sleep(60);
            }
        }

        /// <summary>
        /// Per-frame bookkeeping in three steps: free stopped one-shot cues, re-aim the playing
        /// positional loops at the camera, then free stopped loops.
        /// </summary>
        public void Update(ref GameTime gameTime)
        {
            // Walks backwards so that RemoveAt never shifts an entry that has not been visited
            // yet. With 3 cues, i runs 3, 2, 1 and touches indices 2, 1, 0.
            for (int i = activeCues.Count; i > 0; i--)
            {
                if (activeCues[i-1].IsStopped)
                {
                    // Disposed before removal, because once the cue is out of the list nothing
                    // here holds it to free it later.
                    activeCues[i-1].Dispose();
                    activeCues.RemoveAt(i-1);
                }
            }
                
                // Only playing loops are re-aimed. The emitter stays at the spawn position, so as
                // the camera moves, Apply3D recomputes how the loop sounds from the new listener
                // pose.
                foreach(StasisSound stasis in stasisSounds)
                {
                    if (stasis.cue.IsPlaying)
                    {
                        // The listener takes the position that CameraUtil reports and the Forward
                        // and Up vectors of its camera. Each loop keeps its own copy of the same
                        // pose.
                        stasis.listener.Position = CameraUtil.GetPosition();
                        stasis.listener.Forward = CameraUtil.GetCamera().Forward;
                        stasis.listener.Up = CameraUtil.GetCamera().Up;
                        stasis.cue.Apply3D(stasis.listener, stasis.emmiter);
                    }
                }
                // Same refresh for flame loops, using the same camera values.
                foreach(FlameBurn burn in flameBurns)
                {
                    if (burn.cue.IsPlaying)
                    {
                        burn.listener.Position = CameraUtil.GetPosition();
                        burn.listener.Forward = CameraUtil.GetCamera().Forward;
                        burn.listener.Up = CameraUtil.GetCamera().Up;
                        burn.cue.Apply3D(burn.listener, burn.emmiter);
                    }
                }
               // Loop cleanup runs in reverse, from Count-1 down to 0, for the same RemoveAt
               // reason as the one-shot loop above. For example, with 2 entries i takes the values
               // 1 and 0.
               for (int i = stasisSounds.Count-1; i > -1; i--)
               {
                   if (stasisSounds[i].cue.IsStopped)
                   {
                       stasisSounds[i].cue.Dispose();
                       stasisSounds.RemoveAt(i);
                   }
               }
               // Flame loops are freed the same way. Entries that StopFlameBurn or StopMusic
               // stopped are removed here once the cue reports IsStopped.
               for (int i = flameBurns.Count - 1; i > -1; i--)
               {
                   if (flameBurns[i].cue.IsStopped)
                   {
                       flameBurns[i].cue.Dispose();
                       flameBurns.RemoveAt(i);
                   }
               }
        }
        /// <summary>
        /// Stops every flame loop whose spawn position equals the given one exactly, component by
        /// component. A position that differs by any amount matches nothing, and several loops at
        /// one spot are all stopped. Entries leave the list later, in Update.
        /// </summary>
        public void StopFlameBurn(Vector3 position)
        {
            foreach (FlameBurn burn in flameBurns)
            {
                if (burn.position == position)
                {
                    // AsAuthored lets the cue end the way the XACT project defines, for example
                    // with a release. IsStopped can therefore stay false for a while after this
                    // call.
                    burn.cue.Stop(AudioStopOptions.AsAuthored);
                }
            }
            
        }
        /// <summary>
        /// Same exact-position matching and deferred removal as StopFlameBurn, applied to the
        /// stasis loops.
        /// </summary>
        public void StopStasisSounds(Vector3 position)
        {
            foreach(StasisSound stasis in stasisSounds)
            {
                if (stasis.position == position)
                {
                    stasis.cue.Stop(AudioStopOptions.AsAuthored);
                }
            }

        }
        /// <summary>
        /// Always plays from the menu sound bank, whatever value is passed. PlayCue starts a cue
        /// that this class keeps no reference to, so StopAllSfx and Update never touch it.
        /// </summary>
        public void PlayMenuMusic(GamePlayMusic musicType)
        {
            menuSoundBank.PlayCue(GamePlayMusicDict[musicType]);
        }
        /// <summary>
        /// Picks the bank by track. The three menu-side tracks come from the menu bank and every
        /// other value from the gameplay bank. For example, Music_Gameplay3 plays the cue
        /// "Music_Gameplay3" from the gameplay bank, and Music_EndGameCredits also falls to the
        /// gameplay bank.
        /// </summary>
        public void PlayGamePlayMusic(GamePlayMusic musicType)
        {
            switch (musicType)
            {
                case GamePlayMusic.Music_MissionBrief:
                case GamePlayMusic.Music_MenuTheme:
                case GamePlayMusic.Music_PlanetSelectionScreen:
                    {
                        menuSoundBank.PlayCue(GamePlayMusicDict[musicType]);
                        break;
                    }
                default:
                    {
                        gameplaySoundBank.PlayCue(GamePlayMusicDict[musicType]);
                        break;
                    }
            }
        }
        /// <summary>
        /// Stops only the one-shot cues in activeCues; positional loops and music keep playing. The
        /// stopped cues stay in the list until a later Update sees IsStopped and disposes them.
        /// </summary>
        public void StopAllSfx()
        {
            foreach (Cue cue in activeCues)
            {
                cue.Stop(AudioStopOptions.AsAuthored);
            }
        }
        public void StopGamePlaySFX(GamePlaySFX sfx)
        {
            switch (sfx)
            {
                case GamePlaySFX.SFX_A2A_MissleExplode:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_A2A_MissleFire:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_AC_Fire:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_AC_Impact:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_BLC_BounceFire:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_BLC_Fire:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_FT_FireBlast:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_FT_FlameLoop:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_HUD_TowerCancel:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_HUD_TowerNavigation:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_HUD_TowerSelect:
                    {
                        break;
                    }

                case GamePlaySFX.SFX_LC_Fire:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_Objects_PlaceTower:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_Objects_SellTower:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_Objects_UpgradeTower:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_OW_Impact:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_OW_Shot:
                    {
                        break;
                    }
                case GamePlaySFX.SFX_SC_StasisFieldLoop:
                    {
                        break;
                    }
            
            }
        }
        /// <summary>
        /// Play errors are swallowed. A cue that fails to start stays in whichever list it was
        /// already added to.
        /// </summary>
        private void AttemptToPlay(Cue c)
        {
            try
            {
                c.Play();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Fetches a fresh cue by name on each call, so repeated calls overlap instead of
        /// restarting one sound. distance is written to the cue's "Distance" variable only in the
        /// cases that set it. position is read only by the two positional loops. Values with no
        /// case here, and SFX_Transports_EngineLoop, play nothing.
        /// </summary>
        public void PlayGamePlaySFX(GamePlaySFX sfx, float distance, Vector3 position)
        {
            Cue cue;
            switch (sfx)
            {
                case GamePlaySFX.SFX_A2A_MissleExplode:
                    {
                        // Each case's try covers both GetCue and SetVariable. A cue or variable
                        // name missing from the bank means nothing plays, and if SetVariable
                        // throws, the cue never reaches activeCues.
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_A2A_MissleExplode");
                            cue.SetVariable("Distance", distance);
                            // Added before playing, so StopAllSfx and Update see the cue even if
                            // Play throws inside AttemptToPlay.
                            activeCues.Add(cue);
                            AttemptToPlay(cue);

                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_A2A_MissleFire:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_A2A_MissleFire");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_AC_Fire:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_AC_Fire");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_AC_Impact:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_AC_Impact");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_BLC_BounceFire:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_BLC_BounceFire");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_BLC_Fire:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_BLC_Fire");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                // The destroy and enemy cases below all follow the same one-shot pattern with a
                // Distance value. Only the cue name changes.
                case GamePlaySFX.SFX_Destroy_Boss:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_Destroy_Boss");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_Destroy_LargeEnemy:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_Destroy_LargeEnemy");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_Destroy_MedEnemy:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_Destroy_MedEnemy");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_Destroy_SmallEnemy:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_Destroy_SmallEnemy");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
  
                case GamePlaySFX.SFX_Enemy_AirBoss:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_Enemy_AirBoss");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                
                case GamePlaySFX.SFX_Enemy_AirFast:
                {
                    try
                    {
                        cue = gameplaySoundBank.GetCue("SFX_Enemy_AirFast");
                        cue.SetVariable("Distance", distance);
                        activeCues.Add(cue);
                        AttemptToPlay(cue);
                    }
                    catch { }
                    break;
                }
                case GamePlaySFX.SFX_Enemy_AirNormal:
                {
                    try
                    {
                        cue = gameplaySoundBank.GetCue("SFX_Enemy_AirNormal");
                        cue.SetVariable("Distance", distance);
                        activeCues.Add(cue);
                        AttemptToPlay(cue);
                    }
                    catch { }
                    break;
                }
                case GamePlaySFX.SFX_Enemy_AirSlow:
                {
                    try
                    {
                        cue = gameplaySoundBank.GetCue("SFX_Enemy_AirSlow");
                        cue.SetVariable("Distance", distance);
                        activeCues.Add(cue);
                        AttemptToPlay(cue);
                    }
                    catch { }
                    break;
                }
                case GamePlaySFX.SFX_Enemy_GroundBoss:
                {
                    try
                    {
                        cue = gameplaySoundBank.GetCue("SFX_Enemy_GroundBoss");
                        cue.SetVariable("Distance", distance);
                        activeCues.Add(cue);
                        AttemptToPlay(cue);
                    }
                    catch { }
                    break;
                }
                case GamePlaySFX.SFX_Enemy_GroundFast:
                {
                    try
                    {
                        cue = gameplaySoundBank.GetCue("SFX_Enemy_GroundFast");
                        cue.SetVariable("Distance", distance);
                        activeCues.Add(cue);
                        AttemptToPlay(cue);
                    }
                    catch { }
                    break;
                }
                case GamePlaySFX.SFX_Enemy_GroundImmune:
                {
                    try
                    {
                        cue = gameplaySoundBank.GetCue("SFX_Enemy_GroundImmune");
                        cue.SetVariable("Distance", distance);
                        activeCues.Add(cue);
                        AttemptToPlay(cue);
                    }
                    catch { }
                    break;
                }
                case GamePlaySFX.SFX_Enemy_GroundNormal:
                {
                    try
                    {
                        cue = gameplaySoundBank.GetCue("SFX_Enemy_GroundNormal");
                        cue.SetVariable("Distance", distance);
                        activeCues.Add(cue);
                        AttemptToPlay(cue);
                    }
                    catch { }
                    break;
                }
                case GamePlaySFX.SFX_Enemy_GroundSlow:
                {
                    try
                    {
                        cue = gameplaySoundBank.GetCue("SFX_Enemy_GroundSlow");
                        cue.SetVariable("Distance", distance);
                        activeCues.Add(cue);
                        AttemptToPlay(cue);
                    }
                    catch { }
                    break;
                }
                case GamePlaySFX.SFX_Enemy_GroundSplitter:
                {
                    try
                    {
                        cue = gameplaySoundBank.GetCue("SFX_Enemy_GroundSpliter");
                        cue.SetVariable("Distance", distance);
                        activeCues.Add(cue);
                        AttemptToPlay(cue);
                    }
                    catch { }
                    break;
                }
                case GamePlaySFX.SFX_FT_FireBlast:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_FT_FireBlast");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_FT_FlameLoop:
                    {
                        try
                        {
                            // Positional loop: instead of going into activeCues, it is wrapped
                            // with its own emitter at position and a listener taken from the
                            // camera.
                            cue = gameplaySoundBank.GetCue("SFX_FT_FlameLoop");                            
                            FlameBurn burn = new FlameBurn(position, cue);
                            burn.emmiter = new AudioEmitter();
                            burn.listener = new AudioListener();
                            burn.emmiter.Position = position;
                            burn.listener.Position = CameraUtil.GetPosition();
                            burn.listener.Forward = CameraUtil.GetCamera().Forward;
                            burn.listener.Up = CameraUtil.GetCamera().Up;
                            // Apply3D is called before Play because XNA needs a positional cue's
                            // 3D settings in place before the cue starts. After that, Update calls
                            // it again on every frame that the loop plays.
                            cue.Apply3D(burn.listener, burn.emmiter);
                            // Tracked only in flameBurns, so StopAllSfx does not reach it.
                            // StopFlameBurn with the same position stops it, and StopMusic stops
                            // and disposes it.
                            flameBurns.Add(burn);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_HUD_TowerCancel:
                    {
                        try
                        {
                            // Interface and tower cues set no Distance, so they play at the level
                            // the project authored.
                            cue = gameplaySoundBank.GetCue("SFX_HUD_TowerCancel");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_HUD_TowerNavigation:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_HUD_TowerNavigation");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_HUD_TowerSelect:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_HUD_TowerSelect");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }

                case GamePlaySFX.SFX_LC_Fire:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_LC_Fire");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_Objects_PlaceTower:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_Objects_PlaceTower");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_Objects_SellTower:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_Objects_SellTower");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_Objects_UpgradeTower:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_Objects_UpgradeTower");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_OW_Impact:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_OW_Impact");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_OW_Shot:
                    {
                        try
                        {
                            // Unlike SFX_OW_Impact, the shot cue gets no Distance value.
                            cue = gameplaySoundBank.GetCue("SFX_OW_Shot");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_SC_StasisFieldLoop:
                    {

                        try
                        {
                            // Same setup as the flame loop, stored in stasisSounds and stopped by
                            // StopStasisSounds or StopMusic.
                            cue = gameplaySoundBank.GetCue("SFX_SC_StasisFieldLoop");
                            StasisSound stasis = new StasisSound(position, cue);
                            stasis.emmiter = new AudioEmitter();
                            stasis.listener = new AudioListener();
                            stasis.emmiter.Position = position;
                            stasis.listener.Position = CameraUtil.GetPosition();
                            stasis.listener.Forward = CameraUtil.GetCamera().Forward;
                            stasis.listener.Up = CameraUtil.GetCamera().Up;
                            cue.Apply3D(stasis.listener, stasis.emmiter);
                            stasisSounds.Add(stasis);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_WC_Blast:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_WC_Blast");
                            cue.SetVariable("Distance", distance);
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_Colony_Hit:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_Colony_Hit");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                // Nothing is played for this value. GetSfxCue is the method that returns this
                // loop's cue.
                case GamePlaySFX.SFX_Transports_EngineLoop:
                    {
                        
                        break;
                    }
            }
        }
        
    
        /// <summary>
        /// Same one-shot pattern as the non-positional gameplay cases, but using the menu sound
        /// bank and no distance. Two values map to cue names that differ from the enum name:
        /// SFX_Menu_StartLevel plays "SFX_Menu_StartLevelLoading" and SFX_Menu_PlanetMove plays
        /// "SFX_Menu_MovePlanetSelection".
        /// </summary>
        public void PlayMenuSFX(MenuSfx sfx)
        {
            Cue cue;
            switch (sfx)
            {
                case MenuSfx.SFX_Menu_ButtonCancel:
                    {
                        try
                        {
                            cue = menuSoundBank.GetCue("SFX_Menu_ButtonCancel");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case MenuSfx.SFX_Menu_ButtonSelect:
                    {
                        try
                        {
                            cue = menuSoundBank.GetCue("SFX_Menu_ButtonSelect");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case MenuSfx.SFX_Menu_Navigate:
                    {
                        try
                        {
                            cue = menuSoundBank.GetCue("SFX_Menu_Navigate");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case MenuSfx.SFX_Menu_StartLevel:
                    {
                        try
                        {
                            cue = menuSoundBank.GetCue("SFX_Menu_StartLevelLoading");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case MenuSfx.SFX_Menu_TextScroll:
                    {
                        try
                        {
                            cue = menuSoundBank.GetCue("SFX_Menu_TextScroll");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case MenuSfx.SFX_Menu_PlanetSelection:
                    {
                        try
                        {
                            cue = menuSoundBank.GetCue("SFX_Menu_PlanetSelection");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
                case MenuSfx.SFX_Menu_PlanetMove:
                    {
                        try
                        {
                            cue = menuSoundBank.GetCue("SFX_Menu_MovePlanetSelection");
                            activeCues.Add(cue);
                            AttemptToPlay(cue);
                        }
                        catch { }
                        break;
                    }
               
            }
        }
        /// <summary>
        /// Applies to every cue that the XACT project assigns to the Music category, whichever
        /// sound bank played it.
        /// </summary>
        public void SetMusicVolume(float volume)
        {
            musicCategory.SetVolume(volume);
        }
        /// <summary>
        /// One value goes to all nine effect categories, the Default category and the eight named
        /// ones. Music is left alone.
        /// </summary>
        public void SetSFXVolume(float volume)
        {
            sfxCategory.SetVolume(volume);
            IND_DY_Boss.SetVolume(volume);
            IND_OW_Impact.SetVolume(volume);
            IND_OW_Shot.SetVolume(volume);
            IND_Twr_Place.SetVolume(volume);
            IND_Twr_Sell.SetVolume(volume);
            IND_Twr_Upgrade.SetVolume(volume);
            LoopingSFX.SetVolume(volume);
            ColonyHit.SetVolume(volume);
        }
        /// <summary>
        /// Returns a fresh, unplayed cue only for SFX_Transports_EngineLoop. Every other value,
        /// listed or not, returns null, and so does a GetCue that throws, so callers must check for
        /// null. The cue goes into no list, so Update never disposes it and StopAllSfx never stops
        /// it. The caller plays, stops and disposes it.
        /// </summary>
        public Cue GetSfxCue(GamePlaySFX sfx)
        {
            Cue cue = null;
            switch (sfx)
            {
                case GamePlaySFX.SFX_Transports_EngineLoop:
                    {
                        try
                        {
                            cue = gameplaySoundBank.GetCue("SFX_Transports_EngineLoop");
                        }
                        catch { }
                        break;
                    }
                case GamePlaySFX.SFX_A2A_MissleExplode:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_A2A_MissleFire:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_AC_Fire:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_AC_Impact:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_BLC_BounceFire:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_BLC_Fire:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Destroy_Boss:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Destroy_LargeEnemy:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Destroy_MedEnemy:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Destroy_SmallEnemy:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Enemy_AirBoss:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Enemy_AirFast:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Enemy_AirNormal:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Enemy_AirSlow:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Enemy_GroundBoss:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Enemy_GroundFast:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Enemy_GroundImmune:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Enemy_GroundNormal:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Enemy_GroundSlow:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Enemy_GroundSplitter:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_FT_FireBlast:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_FT_FlameLoop:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_HUD_TowerCancel:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_HUD_TowerNavigation:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_HUD_TowerSelect:
                    {

                        break;
                    }

                case GamePlaySFX.SFX_LC_Fire:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Objects_PlaceTower:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Objects_SellTower:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_Objects_UpgradeTower:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_OW_Impact:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_OW_Shot:
                    {

                        break;
                    }
                case GamePlaySFX.SFX_SC_StasisFieldLoop:
                    {


                        break;
                    }
                case GamePlaySFX.SFX_WC_Blast:
                    {


                        break;
                    }
            }
            return cue;
        }
       
        /// <summary>
        /// Beyond music, this also stops, disposes and forgets every positional loop, since once
        /// they leave the lists Update no longer disposes them.
        /// </summary>
        public void StopMusic()
        {
            // Stopping the whole category reaches music cues started with PlayCue, which this
            // class keeps no reference to.
            musicCategory.Stop(AudioStopOptions.AsAuthored);
            foreach (FlameBurn burn in flameBurns)
            {
                try
                {
                    // Each loop is stopped and disposed inside its own try, so one failing cue
                    // does not leave the others playing or undisposed.
                    burn.cue.Stop(AudioStopOptions.AsAuthored);
                    burn.cue.Dispose();
                }
                catch
                {  
                }
            }
            // Clearing straight after Stop means Update no longer sees these cues, so they are
            // disposed above.
            flameBurns.Clear();
            foreach (StasisSound stasis in stasisSounds)
            {
                try
                {
                    stasis.cue.Stop(AudioStopOptions.AsAuthored);
                    stasis.cue.Dispose();
                }
                catch
                {

                }
            }
            stasisSounds.Clear();
        }
        
    }
}
