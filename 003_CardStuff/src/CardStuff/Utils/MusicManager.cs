/*
 * Plays background music by crossfading between two AudioStreamPlayers on the Music bus; HTML5
 * builds instead drive a Howl object in the browser through JavaScript.Eval. On desktop, SetMood
 * loads the mood's track into the player that is not currently targeted and flips targetMix toward
 * it. _Process then eases mix toward targetMix each frame, sets both volumes from it, and starts
 * or stops each player. A player that finishes reloads its target track through the finished
 * signal. MakeMusicDistant must be called on every frame the muffling is wanted, and the
 * high-shelf filter decays once the calls stop.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Base.Utils;
using Godot;

namespace CardStuff.Utils
{
    public class MusicManager : Node
    {
        /// <summary>
        /// Index 0 plays at linear gain 1 - mix, and index 1 plays at gain mix.
        /// </summary>
        AudioStreamPlayer[] players;
        /// <summary>
        /// Holds the track name each player should carry, where an empty string means no stream.
        /// HTML5 builds use only index 0.
        /// </summary>
        string[] targetTracks;

        public enum Mood
        {
            Main,
            Paltry,
            Gathering,
            Desert,
            Cemetery,
            Shifting,
            Dark,
            None,
        }

        /// <summary>
        /// Mood.None has no entry, so SetMood falls back to the empty name, which silences music.
        /// </summary>
        private IDictionary<Mood, string> music = new Dictionary<Mood, string>()
        {
            {Mood.Main, "main"},
            {Mood.Paltry, "paltry"},
            {Mood.Gathering, "gathering"},
            {Mood.Desert, "desert"},
            {Mood.Cemetery, "cemetery"},
            {Mood.Shifting, "shifting"},
            {Mood.Dark, "dark"},
        };

        /// <summary>
        /// Keyed by resource path, so each track is loaded from disk at most once.
        /// </summary>
        private IDictionary<string, AudioStream> cache = new Dictionary<string, AudioStream>();

        /// <summary>
        /// Crossfade position, from 0 (only player 0 heard) to 1 (only player 1 heard). targetMix
        /// is only ever set to 0 or 1.
        /// </summary>
        float mix;
        float targetMix;

        int musicBusIndex;
        AudioEffectHighShelfFilter highShelfFilter;

        public override void _Ready()
        {
            base._Ready();
            players = new AudioStreamPlayer[] {
                new AudioStreamPlayer() { Bus = "Music" },
                new AudioStreamPlayer() { Bus = "Music" },
            };

            AddChild(players[0]);
            AddChild(players[1]);

            targetTracks = new string[2] { "", "" };
            mix = 0;

            // The bound index reaches OnFinished as its argument, so it knows which player ended.
            players[0].Connect("finished", this, "OnFinished", SignalUtils.BindParams(0));
            players[1].Connect("finished", this, "OnFinished", SignalUtils.BindParams(1));

            musicBusIndex = AudioServer.GetBusIndex("Music");
            // _Process enables this effect and changes its cutoff, and it is expected at slot 0 of
            // the Music bus.
            highShelfFilter = AudioServer.GetBusEffect(musicBusIndex, 0) as AudioEffectHighShelfFilter;
        }

        /// <summary>
        /// Reassigning the stream lets a finished player pick up a changed target or replay the
        /// same one. _Process restarts it on a later frame if it is still audible.
        /// </summary>
        void OnFinished(int index)
        {
            Load(index);
        }

        /// <summary>
        /// Does nothing on HTML5, where the JavaScript in _Process handles music.
        /// </summary>
        void Load(int index)
        {
            if (OS.GetName() != "HTML5")
            {
                var name = targetTracks[index];
                if (name == "")
                {
                    // A null stream keeps _Process from playing this player.
                    players[index].Stream = null;
                }
                else
                {
                    AudioStream theStream;
                    var path = "res://assets/Music/" + name + ".ogg";
                    if (cache.TryGetValue(path, out var audioStream))
                    {
                        theStream = audioStream;
                    }
                    else
                    {
                        theStream = ResourceLoader.Load<AudioStream>(path);
                        cache[path] = theStream;
                    }
                    players[index].Stream = theStream;
                }
            }
        }

        /// <summary>
        /// One-frame request flag that _Process reads and clears.
        /// </summary>
        bool makeMusicDistant;
        /// <summary>
        /// Ranges from 0, which means no filtering, to 1, the strongest muffling.
        /// </summary>
        float musicDistance = 0.0f;
        public void MakeMusicDistant()
        {
            makeMusicDistant = true;
        }

        public void SetMood(Mood mood)
        {
            var name = music.GetOr(mood, "");

            if (OS.GetName() == "HTML5")
            {
                targetTracks[0] = name;
            }
            else
            {
                // index is the player currently being faded toward. If that player already targets
                // this track, nothing changes.
                var index = targetMix > 0.5 ? 1 : 0;
                if (name == targetTracks[index]) return;

                var otherIndex = index == 0 ? 1 : 0;
                // Example: with targetMix 0, the new track goes into player 1 and targetMix
                // becomes 1, so _Process fades player 0 out and player 1 in.
                targetTracks[otherIndex] = name;
                targetMix = otherIndex == 0 ? 0 : 1;
                Load(otherIndex);
            }
        }

        public override void _Process(float delta)
        {
            base._Process(delta);

            if (OS.GetName() == "HTML5")
            {
                // Only one Howl exists at a time. If none exists and the target is not empty, it
                // is created and played. If the playing track differs from the target, it is
                // unloaded so that a later frame starts the new one. The end and error callbacks
                // clear the same state, so the track is started again on a later frame.
                JavaScript.Eval(@"
var targetMusic = '" + targetTracks[0] + @"';
if (window.musicPlaying === undefined) 
{
    window.musicTrackPlaying = targetMusic;
    if (targetMusic !== '')
    {
        window.musicPlaying = new Howl({ src: [targetMusic + '.pck'], html5: true, volume: 0.0, format: ['ogg'],
            onend: function() {
    //            console.log('Finished!');
                if (window.musicPlaying)
                    window.musicPlaying.unload();
                window.musicPlaying = undefined;
                window.musicTrackPlaying = '';
            },
            onloaderror: function(id, err) {
                console.log('Load error: ' + err);
                if (window.musicPlaying)
                    window.musicPlaying.unload();
                window.musicPlaying = undefined;
                window.musicTrackPlaying = '';
            },
            onplayerror: function(id, err) {
                console.log('Play error: ' + err);
                if (window.musicPlaying)
                    window.musicPlaying.unload();
                window.musicPlaying = undefined;
                window.musicTrackPlaying = '';
            }
        });
        window.musicPlaying.play();
    }
}
else
{
    if (window.musicTrackPlaying !== targetMusic) 
    { // stop current music
        console.log('Music change');
        window.musicPlaying.unload();
        window.musicPlaying = undefined;
        window.musicTrackPlaying = '';
    }
}
");
                var options = OptionsService.GetOrDefault();
                // Decibel settings become linear gains that are multiplied together. For example,
                // -20 dB music with 0 dB master gives 0.1 × 1 = 0.1, which replaces the Howl's
                // starting volume of 0.
                var volumeDB = GD.Db2Linear(options.MusicVolumeDB) * GD.Db2Linear(options.MasterVolumeDB);

                // Invariant culture keeps a period as the decimal mark in the JavaScript literal.
                JavaScript.Eval("if (window.musicPlaying) window.musicPlaying.volume(" + volumeDB.ToString("0.00", CultureInfo.InvariantCulture) + ")");
            }
            else
            {
                if (targetMix != mix)
                {
                    var delta_ = targetMix - mix;
                    // The step is |delta_|^0.8 with a floor of 0.04, signed, at twice that rate
                    // per second. For example, fading from 0 to 1 at delta 0.016 gives a first
                    // step of 1 × 0.016 × 2 = 0.032, and the steps shrink as mix nears the target.
                    var adjust = Mathf.Max(0.04f, Mathf.Pow(Mathf.Abs(delta_), 0.8f)) * Mathf.Sign(delta_) * delta * 2.0f;
                    // Snapping on overshoot makes mix land exactly on 0 or 1.
                    if (Mathf.Abs(adjust) >= Mathf.Abs(delta_))
                    {
                        mix = targetMix;
                    }
                    else
                    {
                        mix += adjust;
                    }
                }
                players[0].VolumeDb = GD.Linear2Db(1.0f - mix);
                players[1].VolumeDb = GD.Linear2Db(mix);

                // A player runs only while it is at least partly audible and has a stream. A fully
                // faded player is stopped, so the next fade restarts it from the beginning.
                if (mix < 1.0f && players[0].Stream != null)
                {
                    if (!players[0].Playing)
                        players[0].Play();
                }
                else if (players[0].Playing)
                {
                    players[0].Stop();
                }

                if (mix > 0.0f && players[1].Stream != null)
                {
                    if (!players[1].Playing)
                        players[1].Play();
                }
                else if (players[1].Playing)
                {
                    players[1].Stop();
                }

                if (makeMusicDistant)
                {
                    // Rises at 3 per second while requested, reaching full in about a third of a
                    // second, and falls at 0.7 per second afterwards.
                    musicDistance = Mathf.Min(1.0f, musicDistance + delta * 3.0f);
                    makeMusicDistant = false;
                }
                else
                {
                    musicDistance = Mathf.Max(0.0f, musicDistance - delta * 0.7f);
                }

                if (musicDistance > 0.0f)
                {
                    AudioServer.SetBusEffectEnabled(musicBusIndex, 0, true);
                    // Maps distance 0..1 linearly to a cutoff of 20000..2000 Hz, so 0.5 gives
                    // 11000 Hz.
                    highShelfFilter.CutoffHz = Mathf.RangeLerp(musicDistance, 0.0f, 1.0f, 20000.0f, 2000.0f);
                }
                else
                {
                    // At distance 0 the filter is bypassed entirely.
                    AudioServer.SetBusEffectEnabled(musicBusIndex, 0, false);
                }
            }
        }
    }
}
