/*
 * Keeps the Effects, Music and Master audio bus volumes in line with the saved options. When
 * ready, it looks up the bus indices and applies the stored volumes. Every frame it rereads the
 * options and pushes only the volumes that differ from the last values it set.
 */
using Godot;

namespace CardStuff.Utils
{
    public class AudioManager : Node
    {
        /// <summary>
        /// Bus indices are looked up once by name in _Ready; a bus name that does not exist gives
        /// -1.
        /// </summary>
        private int sfxBus;
        private int musicBus;
        private int masterBus;

        /// <summary>
        /// The last volume written to each bus. It is compared with the options every frame, so the
        /// audio server is only called when a value changes.
        /// </summary>
        private float setSfxVolumeDB;
        private float setMusicVolumeDB;
        private float setMasterVolumeDB;
        
        public override void _Ready()
        {
            this.sfxBus = AudioServer.GetBusIndex("Effects");
            this.musicBus = AudioServer.GetBusIndex("Music");
            this.masterBus = AudioServer.GetBusIndex("Master");
            
            OptionsV3 o = OptionsService.GetOrDefault();
            AudioServer.SetBusVolumeDb(this.sfxBus, o.SFXVolumeDB);
            AudioServer.SetBusVolumeDb(this.musicBus, o.MusicVolumeDB);
            AudioServer.SetBusVolumeDb(this.masterBus, o.MasterVolumeDB);

            this.setSfxVolumeDB = o.SFXVolumeDB;
            this.setMusicVolumeDB = o.MusicVolumeDB;
            this.setMasterVolumeDB = o.MasterVolumeDB;
        }

        public override void _Process(float delta)
        {
            OptionsV3 o = OptionsService.GetOrDefault();
            if (o.SFXVolumeDB != this.setSfxVolumeDB)
            {
                AudioServer.SetBusVolumeDb(this.sfxBus, o.SFXVolumeDB);
                this.setSfxVolumeDB = o.SFXVolumeDB;
            }

            if (o.MusicVolumeDB != this.setMusicVolumeDB)
            {
                AudioServer.SetBusVolumeDb(this.musicBus, o.MusicVolumeDB);
                this.setMusicVolumeDB = o.MusicVolumeDB;
            }
            
            if (o.MasterVolumeDB != this.setMasterVolumeDB)
            {
                AudioServer.SetBusVolumeDb(this.masterBus, o.MasterVolumeDB);
                this.setMasterVolumeDB = o.MasterVolumeDB;
            }
        }
    }
}
