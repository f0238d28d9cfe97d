using Base.Utils;
using Godot;

namespace CardStuff.Utils
{
    /// <summary>
    /// The fields are readonly, so callers change settings by chaining Set methods and passing the
    /// result to OptionsService.Set.
    /// </summary>
    public class OptionsV3
    {
        /// <summary>
        /// Volumes are in decibels, where 0 means unity gain.
        /// </summary>
        public readonly float SFXVolumeDB;
        public readonly float MusicVolumeDB;
        public readonly float MasterVolumeDB;
        public readonly bool Fullscreen;
        public readonly bool PostProcessing;
        public readonly bool FlashesAndParticles;
        public readonly string Language;

        /// <summary>
        /// Newtonsoft matches constructor parameters to JSON properties by name, ignoring case, and
        /// that is how the readonly fields are filled on load.
        /// </summary>
        public OptionsV3(float sFXVolumeDB, float musicVolumeDB, float masterVolumeDB, bool fullscreen, bool postProcessing, bool flashesAndParticles, string language)
        {
            SFXVolumeDB = sFXVolumeDB;
            MusicVolumeDB = musicVolumeDB;
            MasterVolumeDB = masterVolumeDB;
            Fullscreen = fullscreen;
            PostProcessing = postProcessing;
            FlashesAndParticles = flashesAndParticles;
            Language = language;
        }
        
        public OptionsV3 SetSFXVolumeDB(float db)
        {
            return new OptionsV3(db, this.MusicVolumeDB, this.MasterVolumeDB, this.Fullscreen, this.PostProcessing, this.FlashesAndParticles, this.Language);
        }
        
        public OptionsV3 SetMusicVolumeDB(float db)
        {
            return new OptionsV3(this.SFXVolumeDB, db, this.MasterVolumeDB, this.Fullscreen, this.PostProcessing, this.FlashesAndParticles, this.Language);
        }
        
        public OptionsV3 SetMasterVolumeDB(float db)
        {
            return new OptionsV3(this.SFXVolumeDB, this.MusicVolumeDB, db, this.Fullscreen, this.PostProcessing, this.FlashesAndParticles, this.Language);
        }

        public OptionsV3 SetFullscreen(bool fullscreen)
        {
            return new OptionsV3(this.SFXVolumeDB, this.MusicVolumeDB, this.MasterVolumeDB, fullscreen, this.PostProcessing, this.FlashesAndParticles, this.Language);
        }

        public OptionsV3 SetPostProcessing(bool postProcessing)
        {
            return new OptionsV3(this.SFXVolumeDB, this.MusicVolumeDB, this.MasterVolumeDB, this.Fullscreen, postProcessing, this.FlashesAndParticles, this.Language);
        }

        public OptionsV3 SetFlashesAndParticles(bool flashesAndParticles)
        {
            return new OptionsV3(this.SFXVolumeDB, this.MusicVolumeDB, this.MasterVolumeDB, this.Fullscreen, this.PostProcessing, flashesAndParticles, this.Language);
        }
        public OptionsV3 SetLanguage(string language)
        {
            return new OptionsV3(this.SFXVolumeDB, this.MusicVolumeDB, this.MasterVolumeDB, this.Fullscreen, this.PostProcessing, this.FlashesAndParticles, language);
        }
    }

    /// <summary>
    /// Shape of options_2.json, which has no Language field. It is only read, during migration in
    /// OptionsPersistence.Load.
    /// </summary>
    public class OptionsV2
    {
        public readonly float SFXVolumeDB;
        public readonly float MusicVolumeDB;
        public readonly float MasterVolumeDB;
        public readonly bool Fullscreen;
        public readonly bool PostProcessing;
        public readonly bool FlashesAndParticles;

        public OptionsV2(float sFXVolumeDB, float musicVolumeDB, float masterVolumeDB, bool fullscreen, bool postProcessing, bool flashesAndParticles)
        {
            SFXVolumeDB = sFXVolumeDB;
            MusicVolumeDB = musicVolumeDB;
            MasterVolumeDB = masterVolumeDB;
            Fullscreen = fullscreen;
            PostProcessing = postProcessing;
            FlashesAndParticles = flashesAndParticles;
        }
    }

    public static class OptionsService
    {
        /// <summary>
        /// Stays null until the first read or set, and GetOrDefault fills it lazily.
        /// </summary>
        static OptionsV3 options;

        /// <summary>
        /// If the file cannot be opened, Save only pushes an error, so the in-memory value and
        /// locale are still updated.
        /// </summary>
        public static OptionsV3 Set(OptionsV3 o)
        {
            options = o;
            OptionsPersistence.Save(o);
            TranslationServer.SetLocale(o.Language);
            return o;
        }

        public static OptionsV3 GetOrDefault()
        {
            if (options == null)
            {
                options = OptionsPersistence.LoadOrDefault();
            }
            return options;
        }

        /// <summary>
        /// Reads the files instead of the cache. A successful migration inside Load also writes
        /// options_3.json as a side effect.
        /// </summary>
        public static bool AreOptionsSet()
        {
            try
            {
                OptionsPersistence.Load();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    public static class OptionsPersistence
    {
        public static void Save(OptionsV3 options)
        {
            string version = "3";
            string fileNameVersion = "_" + version;

            var jsonSettings = BuildJsonSettings();
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(options, Newtonsoft.Json.Formatting.Indented, jsonSettings);
            
            var f = new File();
            var openResult = f.Open("user://options" + fileNameVersion + ".json", File.ModeFlags.Write);
            if (openResult != Error.Ok)
            {
                GD.PushError($"Could not open options file for writing: {openResult}");
                return;
            }
            f.StoreString(json);
            f.Close();
        }

        /// <summary>
        /// Generic over the target type so the same code reads both V3 and V2 files. It throws when
        /// the file cannot be opened, and deserialization errors also propagate.
        /// </summary>
        static O Load<O>(string version)
        {
            string fileNameVersion = "_" + version;
            var f = new File();
            if (f.Open("user://options" + fileNameVersion + ".json", File.ModeFlags.Read) != Error.Ok)
            {
                throw new global::System.Exception("Could not open options file");
            }
            var json = f.GetAsText();
            var jsonSettings = BuildJsonSettings();
            var o = Newtonsoft.Json.JsonConvert.DeserializeObject<O>(json, jsonSettings);
            f.Close();
            return o;
        }

        public static OptionsV3 Load()
        {
            try
            {
                return Load<OptionsV3>("3");
            } catch (global::System.Exception)
            {
                // If this V2 read also fails, its exception escapes to the caller.
                var optionsV2 = Load<OptionsV2>("2");
                // Keeps every V2 value and fills Language with en. Saving it lets the next load
                // read the V3 file directly.
                var optionsV3 = new OptionsV3(optionsV2.SFXVolumeDB, optionsV2.MusicVolumeDB, optionsV2.MasterVolumeDB, optionsV2.Fullscreen, optionsV2.PostProcessing, optionsV2.FlashesAndParticles, "en");
                OptionsPersistence.Save(optionsV3);
                return optionsV3;
            }
        }

        public static OptionsV3 LoadOrDefault()
        {
            try
            {
                return OptionsPersistence.Load();
            }
            catch (global::System.Exception)
            {
                // Post-processing is off by default on mobile.
                var defaultPostProcessingFlag = !Invariants.IsMobile();
                // Defaults are SFX and master at 0 dB and music at -20 dB, with fullscreen on,
                // flashes and particles on, and English.
                var optionsV3 = new OptionsV3(0, -20, 0.0f, true, defaultPostProcessingFlag, true, "en");
                try
                {
                    OptionsPersistence.Save(optionsV3);
                }
                catch (global::System.Exception)
                {
                    // just in case it somehow failed
                }
                return optionsV3;
            }
        }

        /// <summary>
        /// Plain default settings, shared by Save and Load so that both use the same serializer
        /// configuration.
        /// </summary>
        static Newtonsoft.Json.JsonSerializerSettings BuildJsonSettings()
        {
            var jsonSettings = new Newtonsoft.Json.JsonSerializerSettings();
            return jsonSettings;
        }
    }
}
