/*
 * Plays sound effects through a fixed pool of 30 players on the Effects bus, rotating round-robin
 * so up to 30 sounds can overlap. Streams are cached by resource path on first load or preload.
 * _Ready must run before Play, because Play indexes into the player list that _Ready fills.
 */
using Godot;
using System.Collections.Generic;

namespace CardStuff.Utils
{
    public class SoundManager : Node
    {
        readonly int numPlayers = 30;
        IList<AudioStreamPlayer> players = new List<AudioStreamPlayer>();
        int currentPlayer = 0;
        IDictionary<string, AudioStream> cache = new Dictionary<string, AudioStream>();
        /// <summary>
        /// With this true, the cache dictionary is used. The other branches load through
        /// ResourceLoader on every call.
        /// </summary>
        readonly bool ownCache = true;

        public override void _Ready()
        {
            for (int i = 0; i < numPlayers; i++)
            {
                var audio = new AudioStreamPlayer();
                audio.Bus = "Effects";
                AddChild(audio);
                players.Add(audio);
            }
        }

        public void Preload(string resourcePath)
        {
            if (ownCache)
            {
                // Preloading the same path again replaces the cached stream.
                cache[resourcePath] = ResourceLoader.Load<AudioStream>(resourcePath);
            }
            else
            {
                ResourceLoader.Load<AudioStream>(resourcePath);
            }
        }

        public void Play(string resourcePath, float pitch = 1.0f)
        {
            // The chosen player is reused even if it is still playing, so the 31st overlapping
            // sound cuts off the oldest one.
            var player = players[currentPlayer];
            AudioStream stream;
            if (ownCache)
            {
                if (cache.TryGetValue(resourcePath, out AudioStream stream2))
                {
                    stream = stream2;
                }
                else
                {
                    stream = ResourceLoader.Load<AudioStream>(resourcePath);
                    cache[resourcePath] = stream;
                }
            }
            else
            {
                stream = ResourceLoader.Load<AudioStream>(resourcePath);
            }
            player.Stream = stream;
            player.PitchScale = pitch;
            player.Play();
            // Wraps at the pool size. For example, after player 29 the next call uses player 0.
            currentPlayer = (currentPlayer + 1) % numPlayers;
        }
    }
}
