using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CardStuff.Utils;
using Godot;
using Newtonsoft.Json;
using JsonSubTypes;

namespace CardStuff.Service
{
    /// <summary>
    /// Static class designed to manage saving and restoring game state..
    /// </summary>
    public static class SaveSystem
    {
        /// <summary>
        /// Builds the discriminator from the type's own name and each enclosing type, but not its
        /// namespace. For example, Utils.TheRopeQuestTemplate.Details gives
        /// "TheRopeQuestTemplate.Details", and a top-level type gives just its name. Renaming a
        /// type or its outer class changes what is written, so older saves will carry a
        /// discriminator that no longer maps to it.
        /// </summary>
        private static String TypeName(Type type)
        {
            return type.DeclaringType == null ? type.Name : TypeName(type.DeclaringType) + "." + type.Name;
        }

        /// <summary>
        /// Extension overload with no extra arguments. The parameterless RegisterSubtype&lt;T&gt;()
        /// calls below resolve here and register T under its TypeName instead of a hand-written
        /// string.
        /// </summary>
        private static JsonSubtypesConverterBuilder RegisterSubtype<T>(this JsonSubtypesConverterBuilder b)
        {
            String typeName = TypeName(typeof(T));
            return b.RegisterSubtype<T>(typeName);
        }

        /// <summary>
        /// Static and shared by all calls. It is read each time BuildJsonSettings runs.
        /// </summary>
        private static readonly List<Type> modInterceptors = new List<Type>();

        /// <summary>
        /// Call this before saving or loading any state that holds the mod interceptor. Settings
        /// are rebuilt on every Save and Load, so the type is known from the next call on.
        /// </summary>
        public static void AddInterceptor<T>() where T : IActionInterceptor => modInterceptors.Add(typeof(T));

        /// <summary>
        /// Uses the non-generic RegisterSubtype(Type, value) overload, because the types are only
        /// known at run time. Each one is registered under its TypeName like the built-in
        /// interceptors.
        /// </summary>
        private static JsonSubtypesConverterBuilder RegisterModInterceptors(this JsonSubtypesConverterBuilder b)
        {
            foreach (var t in modInterceptors) b = b.RegisterSubtype(t, TypeName(t));
            return b;
        }

        /// <summary>
        /// Creates five converters, for game states, quest details, Entitas components, buffs and
        /// action interceptors. Each one reads and writes a "JsonType" property, and
        /// SerializeDiscriminatorProperty makes output include it so Load can pick the concrete
        /// class. A concrete type stored through one of these interfaces must be listed here, or
        /// its discriminator cannot be resolved. The settings are rebuilt on each call, which is
        /// what lets later AddInterceptor calls take effect.
        /// </summary>
        private static JsonSerializerSettings BuildJsonSettings()
        {
            var settings = new JsonSerializerSettings
            {
                Converters =
                {
                    JsonSubtypesConverterBuilder.Of<IGameState>("JsonType")
                        .RegisterSubtype<DungeonRunState>()
                        .RegisterSubtype<PuzzleGameState>()
                        .RegisterSubtype<VideoGameState>()
                        .RegisterSubtype<PlayCustomLevelGameState>()
                        .SerializeDiscriminatorProperty()
                        .Build(),
                    JsonSubtypesConverterBuilder.Of<global::Base.Utils.IQuestDetails>("JsonType")
                        .RegisterSubtype<Utils.TheRopeQuestTemplate.Details>()
                        .RegisterSubtype<Utils.TheThiefQuestTemplate.Details>()
                        .RegisterSubtype<Utils.TheBrotherQuestTemplate.Details>()
                        .RegisterSubtype<Utils.ThePilgrimQuestTemplate.Details>()
                        .RegisterSubtype<Utils.PropHaterQuestTemplate.Details>()
                        .RegisterSubtype<Utils.AbstinenceQuestTemplate.Details>()
                        .RegisterSubtype<Utils.KeyhoarderQuestTemplate.Details>()
                        .RegisterSubtype<Utils.UntouchedQuestTemplate.Details>()
                        .RegisterSubtype<Utils.UnfinisherQuestTemplate.Details>()
                        .RegisterSubtype<Utils.TacticalLendQuestTemplate.Details>()
                        .SerializeDiscriminatorProperty()
                        .Build(),
                    JsonSubtypesConverterBuilder.Of<Entitas.IComponent>("JsonType")
                        .RegisterSubtype<IDComponent>()
                        .RegisterSubtype<BoardLocationComponent>()
                        .RegisterSubtype<BoardLocationEntityComponent>()
                        .RegisterSubtype<CardComponent>()
                        .RegisterSubtype<CardAreaComponent>()
                        .RegisterSubtype<CardPileComponent>()
                        .RegisterSubtype<CardsInPileComponent>()
                        .RegisterSubtype<CardInPileIndexComponent>()
                        .RegisterSubtype<CardFlippedComponent>()
                        .RegisterSubtype<RoomComponent>()
                        .RegisterSubtype<NumBacktracksComponent>()
                        .RegisterSubtype<SpentWingedKeyComponent>()
                        .RegisterSubtype<RunDifficultyComponent>()
                        .RegisterSubtype<RunAccessibilityOptionsComponent>()
                        .RegisterSubtype<RoomStatsComponent>()
                        .RegisterSubtype<FloorComponent>()
                        .RegisterSubtype<FloorSeedComponent>()
                        .RegisterSubtype<HeroComponent>()
                        .RegisterSubtype<EnemiesDefeatedComponent>()
                        .RegisterSubtype<CollectedGoldComponent>()
                        .RegisterSubtype<CollectedKeysComponent>()
                        .RegisterSubtype<QuestStateComponent>()
                        .RegisterSubtype<QuestDetailsComponent>()
                        .RegisterSubtype<QuestIDComponent>()
                        .RegisterSubtype<TurnComponent>()
                        .RegisterSubtype<AttackValueComponent>()
                        .RegisterSubtype<DefenseValueComponent>()
                        .RegisterSubtype<DefenseValueModifierComponent>()
                        .RegisterSubtype<AttackValueModifierComponent>()
                        .RegisterSubtype<HealthComponent>()
                        .RegisterSubtype<ChannellingComponent>()
                        .RegisterSubtype<HeroRoomStateComponent>()
                        .RegisterSubtype<SleepingComponent>()
                        .RegisterSubtype<PoisonComponent>()
                        .RegisterSubtype<EnemyComponent>()
                        .RegisterSubtype<BossComponent>()
                        .RegisterSubtype<GlobalBuffsComponent>()
                        .RegisterSubtype<FloorWonComponent>()
                        .RegisterSubtype<UndosLeftComponent>()
                        .RegisterSubtype<TelegraphedMoveComponent>()
                        .RegisterSubtype<InscriptionComponent>()
                        .RegisterSubtype<DeckInventoryComponent>()
                        .RegisterSubtype<StickyOffsetComponent>()
                        .RegisterSubtype<DungeonRunDeckComponent>()
                        .RegisterSubtype<RoomClearedComponent>()
                        .RegisterSubtype<DungeonRunStatsComponent>()
                        .RegisterSubtype<PreviousBoardLocationComponent>()
                        .RegisterSubtype<BossImmunityComponent>()
                        .RegisterSubtype<ActionInterceptorSourceComponent>()
                        .RegisterSubtype<TrinketCounterComponent>()
                        .RegisterSubtype<BanishedCardsComponent>()
                        .RegisterSubtype<BossPhaseComponent>()
                        .RegisterSubtype<TeleportCounterComponent>()
                        .RegisterSubtype<StealthComponent>()
                        .RegisterSubtype<EtherealComponent>()
                        .RegisterSubtype<SoaringShieldReferenceComponent>()
                        .RegisterSubtype<OnMezzanineComponent>()
                        .RegisterSubtype<TemporaryComponent>()
                        .RegisterSubtype<ImmunityToTrinketsComponent>()
                        .RegisterSubtype<ImmunityToPoisonComponent>()
                        .RegisterSubtype<ImmunityToWeaponAttacksComponent>()
                        .RegisterSubtype<ImmunityToAurasComponent>()
                        .RegisterSubtype<ImmunityToFireComponent>()
                        .RegisterSubtype<ImmunityToHolyComponent>()
                        .RegisterSubtype<ImmunityToLightningComponent>()
                        .RegisterSubtype<ImmunityToPushComponent>()
                        .RegisterSubtype<ImmunityToScrollsComponent>()
                        .RegisterSubtype<ImmunityToSleepComponent>()
                        .RegisterSubtype<ImmunityToSpellsComponent>()
                        .SerializeDiscriminatorProperty()
                        .Build(),
                    JsonSubtypesConverterBuilder.Of<IBuff>("JsonType")
                        .RegisterSubtype<Card.ModifyWeaponAttackBuff>()
                        .RegisterSubtype<Card.ModifyWeaponAttackIfStackIsLargeEnoughBuff>()
                        .RegisterSubtype<Card.ModifyWeaponAttackIfAtBorderBuff>()
                        .RegisterSubtype<Card.ModifyWeaponAttackByStealthBuff>()
                        .RegisterSubtype<Card.ModifyWeaponAttackIf8NeighborBuff>()
                        .RegisterSubtype<Card.ModifyArmorDefenseBuff>()
                        .RegisterSubtype<Card.NightmareBuff>()
                        .RegisterSubtype<Card.EverlastingPoisonBuff>()
                        .RegisterSubtype<Card.PoisonousPropsBuff>()
                        .RegisterSubtype<Card.UnstableManaOrbsBuff>()
                        .RegisterSubtype<Card.TripwiresBuff>()
                        .RegisterSubtype<Card.SwordArtisanBuff>()
                        .RegisterSubtype<Card.BowArtisanBuff>()
                        .RegisterSubtype<Card.HammerArtisanBuff>()
                        .RegisterSubtype<Card.StaffArtisanBuff>()
                        .RegisterSubtype<Card.HeroImmunePropDamageBuff>()
                        .RegisterSubtype<Card.HeroImmuneLightningBuff>()
                        .RegisterSubtype<Card.HeroLightningDamageBuff>()
                        .RegisterSubtype<Card.TriboElectricityBuff>()
                        .RegisterSubtype<Card.AdditionalExertsBuff>()
                        .RegisterSubtype<Card.PropDamageBuff>()
                        .RegisterSubtype<Card.PushingAppliesSleepBuff>()
                        .RegisterSubtype<Card.ShurikenApplyPoisonBuff>()
                        .RegisterSubtype<Card.PiercingBuff>()
                        .RegisterSubtype<Card.PunctureBuff>()
                        .RegisterSubtype<Card.MindOverMatterBuff>()
                        .RegisterSubtype<Card.SuperconductorBuff>()
                        .RegisterSubtype<Card.StolenLocketBuff>()
                        .RegisterSubtype<Card.AllBarrelsAreXBarrelsBuff>()
                        .RegisterSubtype<Card.ModifyPoisonStrengthBuff>()
                        .RegisterSubtype<Card.ModifyEnemyArmorBuff>()
                        .RegisterSubtype<Card.ModifyEnemyAttackBuff>()
                        .RegisterSubtype<Card.AttackingPropsDoesNotDropWeaponBuff>()
                        .RegisterSubtype<Card.CannotGainGoldDebuff>()
                        .RegisterSubtype<Card.HeroHPLossModifierBuff>()
                        .RegisterSubtype<Card.AllSinsAreRashnessBuff>()
                        .RegisterSubtype<Card.WaitingAllowedBuff>()
                        .RegisterSubtype<Card.AuraRepositionBuff>()
                        .RegisterSubtype<Card.MagicMissileDamageBuff>()
                        .RegisterSubtype<Card.MagicMissileQuickCastBuff>()
                        .RegisterSubtype<Card.EyeOfTheStormBuff>()
                        .RegisterSubtype<Card.PocketWormholeBuff>()
                        .RegisterSubtype<Card.AuramancersAmuletBuff>()
                        .RegisterSubtype<Card.CeridwensEarringBuff>()
                        .RegisterSubtype<Card.TheBlinkFruitBuff>()
                        .RegisterSubtype<Card.ProtectorBuff>()
                        .RegisterSubtype<Card.PreventHeroHealingBuff>()
                        .RegisterSubtype<Card.ArmorOmniEquipBuff>()
                        .RegisterSubtype<Card.KnightsHeirloomBuff>()
                        .RegisterSubtype<Card.RoguesHeirloomBuff>()
                        .RegisterSubtype<Card.MagesHeirloomBuff>()
                        .RegisterSubtype<Card.AssassinsBaubleBuff>()
                        .RegisterSubtype<Card.PlutusRingBuff>()
                        .RegisterSubtype<Card.SoaringShieldsBuff>()
                        .RegisterSubtype<Card.SalvagingArmsBuff>()
                        .RegisterSubtype<Card.KindlingFlameBuff>()
                        .SerializeDiscriminatorProperty()
                        .Build(),
                    JsonSubtypesConverterBuilder.Of<IActionInterceptor>("JsonType")
                        .RegisterSubtype<Card.AttunedRobeActionInterceptor>()
                        .RegisterSubtype<Core.Card.InfusedSwordActionInterceptor>()
                        .RegisterSubtype<Core.Card.InfusedDaggerActionInterceptor>()
                        .RegisterSubtype<Card.BreakMoraleActionInterceptor>()
                        .RegisterSubtype<Utils.UnfinisherQuestTemplate.Behavior.Interceptor>()
                        .RegisterSubtype<Utils.UntouchedQuestTemplate.Behavior.Interceptor>()
                        .RegisterSubtype<Utils.AbstinenceQuestTemplate.Behavior.Interceptor>()
                        .RegisterSubtype<Utils.PropHaterQuestTemplate.Behavior.Interceptor>()
                        .RegisterSubtype<Card.SinnersMightTrinketActionInterceptor>()
                        .RegisterSubtype<Card.ArthursPendantTrinketActionInterceptor>()
                        .RegisterSubtype<Card.PhoenixCharmActionInterceptor>()
                        .RegisterSubtype<Card.AugustinsCharmActionInterceptor>()
                        .RegisterSubtype<Card.IntimidationRingActionInterceptor>()
                        .RegisterSubtype<Card.EquivalenceRingBehavior.Interceptor>()
                        .RegisterSubtype<Card.BlinkWandCardBehavior.Interceptor>()
                        .RegisterSubtype<Card.OrionsBlessingBehavior.Interceptor>()
                        .RegisterSubtype<Card.VicariousShameActionInterceptor>()
                        .RegisterSubtype<Card.StyxActionInterceptor>()
                        .RegisterSubtype<Card.RearrangementBehavior.Interceptor>()
                        .RegisterSubtype<Card.ThinkersHatActionInterceptor>()
                        .RegisterSubtype<Core.Card.HiddenBladeBehavior.Interceptor>()
                        .RegisterSubtype<Card.BloodyChestActionInterceptor>()
                        .RegisterSubtype<Core.Card.HopliteSpearCardBehavior.Interceptor>()
                        .RegisterModInterceptors()
                        .SerializeDiscriminatorProperty()
                        .Build()
                }
            };
            return settings;
        }


        /// <summary>
        /// Maps the state to its GameType through ToType, so the file name follows the state's kind
        /// and not its declared C# type.
        /// </summary>
        private static String SavegameName(IGameState gameState, String version, string forcedName = null)
        {
            return SavegameName(gameState.ToType(), version, forcedName);
        }

        /// <summary>
        /// For DungeonRun, version "1" and no forced name this gives "savegame_dungeonrun_v1", and
        /// with forcedName "undo_state" it gives "undo_state_dungeonrun_v1". The name has no file
        /// extension.
        /// </summary>
        private static String SavegameName(GameType gameType, String version, string forcedName = null)
        {
            return (forcedName != null ? forcedName : "savegame") + "_" + gameType.ToString().ToLowerInvariant() + "_v" + version;
        }

        /// <summary>
        /// Top-level JSON object of a save file. Newtonsoft fills the readonly fields through the
        /// constructor by matching the parameter names gameState and ingameState to the members.
        /// Renaming either side therefore affects whether loading can set them.
        /// </summary>
        private class SaveFileV1
        {
            public readonly IGameState GameState;
            public readonly IngameState IngameState;

            public SaveFileV1(IGameState gameState, IngameState ingameState)
            {
                this.GameState = gameState;
                this.IngameState = ingameState;
            }
        }

        /// <summary>
        /// Save and _LoadRaw both branch on this check, so the on-disk format depends on the
        /// platform. A file written in one format is only decoded correctly where the same branch
        /// is taken.
        /// </summary>
        private static bool ReadWriteUncompressed()
        {
            return OS.GetName() == "HTML5";
        }

        public static void Save(IGameState gameState, IngameState ingameState, string name = null)
        {
            var settings = BuildJsonSettings();
            var version = "1";
            var fileName = SavegameName(gameState, version, name);
            // Formatting.None keeps the stored JSON compact before encoding or zipping.
            var jsonRaw = JsonConvert.SerializeObject(new SaveFileV1(gameState, ingameState), Formatting.None, settings);
            byte[] bytes;
            
            if(ReadWriteUncompressed()) {
                bytes = Encoding.UTF8.GetBytes(jsonRaw);
            } else {
                bytes = ZipUtils.Zip(jsonRaw);
            }


            File file = new File();
            var openResult = file.Open("user://" + fileName, File.ModeFlags.Write);
            // A failed open only pushes an error to the Godot log and returns. Callers get no
            // exception or return value and continue as if the save happened.
            if (openResult != Error.Ok)
            {
                GD.PushError($"Could not open save file for writing: {openResult}");
                return;
            }
            file.StoreBuffer(bytes);
            file.Close();

            // Only Windows debug builds also write an indented, uncompressed copy next to the
            // save, with "_uncompressed.json" appended. It is serialized a second time and is
            // never read back by Load.
            if (OS.IsDebugBuild() && OS.GetName() == "Windows")
            {
                File debugFile = new File();
                var jsonDebugRaw = JsonConvert.SerializeObject(new SaveFileV1(gameState, ingameState), Formatting.Indented, settings);
                debugFile.Open("user://" + fileName + "_uncompressed.json", File.ModeFlags.Write);
                debugFile.StoreString(jsonDebugRaw);
                debugFile.Close();
            }
        }

        /// <summary>
        /// The ingameState parameter defaults to null. In that case the wrapper is saved with a
        /// null IngameState, and Load returns null for it.
        /// </summary>
        public static void SaveDungeonRun(DungeonRunState gameState, IngameState ingameState = null, string name = null)
        {
            Save(gameState, ingameState, name);
        }

        public static void SavePuzzle(PuzzleGameState gameState, IngameState ingameState = null, string name = null)
        {
            Save(gameState, ingameState, name);
        }

        public static void SaveVideo(VideoGameState gameState, IngameState ingameState = null, string name = null)
        {
            Save(gameState, ingameState, name);
        }

        /// <summary>
        /// Exceptions from _LoadRaw, such as a missing file, come from outside the try block and
        /// reach the caller directly. Deserialization errors are passed on by the catch.
        /// </summary>
        public static (IGameState gameState, IngameState ingameState) Load(GameType gameType, string name = null)
        {
            var raw = _LoadRaw(gameType, name);
            try {
                var settings = BuildJsonSettings();
                var saveFile = JsonConvert.DeserializeObject<SaveFileV1>(raw, settings);
                
                return (saveFile.GameState, saveFile.IngameState);
            } catch(Exception e) {
                throw e;
            }
        }

        /// <summary>
        /// Opening with Read fails when the file does not exist, so this throws for a missing save.
        /// Callers that cannot accept that can check HasSave first.
        /// </summary>
        public static string _LoadRaw(GameType gameType, string name = null)
        {
            var version = "1";
            var fileName = SavegameName(gameType, version, name);
            File file = new File();
            var loaded = file.Open("user://" + fileName, File.ModeFlags.Read);
            if (loaded != Error.Ok)
            {
                throw new Exception("Could not load savegame " + fileName);
            }

            // The buffer is sized to the full file length, and the loop fills it one byte at a
            // time with Get8 until the read position reaches that length.
            var buffer = new byte[file.GetLen()];


            int offset = 0;
            while (file.GetPosition() < file.GetLen())
            {
                buffer[offset++] = file.Get8();
            }

            file.Close();

            string raw;

            // Decoding must mirror the branch Save took when writing, either plain UTF-8 or
            // ZipUtils compression.
            if (ReadWriteUncompressed())
            {
                raw = Encoding.UTF8.GetString(buffer);
            }
            else
            {
                raw = ZipUtils.Unzip(buffer);
            }

            return raw;
        }

        /// <summary>
        /// The file is chosen by GameType.DungeonRun. If the stored state is not a DungeonRunState,
        /// the as cast yields null rather than throwing.
        /// </summary>
        public static (DungeonRunState runState, IngameState ingameState) LoadDungeonRun(string name = null)
        {
            (IGameState gameState, IngameState ingameState) = Load(GameType.DungeonRun, name);
            return (gameState as DungeonRunState, ingameState);
        }

        public static (PuzzleGameState runState, IngameState ingameState) LoadPuzzle(string name = null)
        {
            (IGameState gameState, IngameState ingameState) = Load(GameType.Puzzle, name);
            return (gameState as PuzzleGameState, ingameState);
        }

        /// <summary>
        /// Directory.Remove reports its outcome as a return value that is not read, so deleting a
        /// missing save raises nothing here.
        /// </summary>
        public static void DeleteSave(GameType gameType, string name = null)
        {
            var version = "1";
            var fileName = SavegameName(gameType, version, name);
            Directory dir = new Directory();
            dir.Remove("user://" + fileName);
        }

        /// <summary>
        /// Checks only that the named file exists, not that it can be read or deserialized.
        /// </summary>
        public static bool HasSave(GameType gameType, string name = null)
        {
            var version = "1";
            var fileName = SavegameName(gameType, version, name);
            var file = new File();
            return file.FileExists("user://" + fileName);
        }
    }
}
