/*
 * A static front that passes each sound request on to one SoundManager stored by SetSoundManager,
 * so gameplay code such as the weapons can play sounds without holding a reference. Every member
 * reads the stored field, so SetSoundManager must run before any other member.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using ColonyDefense;

namespace ColonyDefense.Audio
{
    public static class SoundInterface
    {
        static SoundManager soundManager;

        public static void StopSFX()
        {
            soundManager.StopAllSfx();
        }

        public static void SetSoundManager(ref SoundManager _soundManager)
        {
            soundManager = _soundManager;
        }

        public static Cue GetSfxCue(GamePlaySFX sfx)
        {
            return soundManager.GetSfxCue(sfx);
        }

        public static void StopFlameBurn(Vector3 position)
        {
            soundManager.StopFlameBurn(position);
        }

        public static void StopStasisSound(Vector3 position)
        {
            soundManager.StopStasisSounds(position);
        }

        public static void PlayMenuMusic(GamePlayMusic musicType)
        {
            soundManager.PlayMenuMusic(musicType);
        }

        public static void PlayGamePlayMusic(GamePlayMusic musicType)
        {
            soundManager.PlayGamePlayMusic(musicType);
        }

        public static void PlayMenuSFX(MenuSfx sfx)
        {
            soundManager.PlayMenuSFX(sfx);
        }

        /// <summary>
        /// The weapons pass the distance from the tower to the camera along with the tower's
        /// position.
        /// </summary>
        public static void PlayGamePlaySFX(GamePlaySFX sfx, float distance, Vector3 position)
        {
            soundManager.PlayGamePlaySFX(sfx, distance, position);
        }

        public static void StopMusic()
        {
            soundManager.StopMusic();
        }

        public static void SetSFXVolume(float amount)
        {
            soundManager.SetSFXVolume(amount);
        }

        public static void SetMusicVolume(float amount)
        {
            soundManager.SetMusicVolume(amount);
        }
    }
}
