/*
 * Loads every .wav file in the Sounds folder under the content root into a dictionary keyed by
 * file name, then plays sounds by name and loops the menu music. Initialize must run before
 * LoadSounds, and LoadSounds before any playback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace PolyGameEngine.Tools
{
    /// <summary>
    /// The game's sounds (Content/Sounds/*.wav, by name) and the looping menu music.
    /// </summary>
    public static class AudioMan
    {
        public static int iLoop;
        static Game game;
        static Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();
        public static SoundEffectInstance music;

        public static void Initialize(Game Game)
        {
            game = Game;
        }

        public static void LoadSounds()
        {
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, game.Content.RootDirectory, "Sounds"), "*.wav"))
                sounds[Path.GetFileNameWithoutExtension(file)] = SoundEffect.FromFile(file);
        }

        public static void PlayCue(string name)
        {
            // An unknown name throws KeyNotFoundException from the dictionary.
            sounds[name].Play();
        }

        public static void PauseMusicOn()
        {
            music = sounds["MenuMusic"].CreateInstance();
            music.Play();
            iLoop = 1;
        }

        public static void updateLoop()
        {
            // Restarts the music once it has stopped, so calling this every frame keeps it
            // looping; PauseMusicOn must have run first.
            if (music.State == SoundState.Stopped)
                music.Play();
        }
    }
}
