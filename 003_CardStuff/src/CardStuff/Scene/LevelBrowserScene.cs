/*
 * Shows a list of community levels fetched through APIClient and lets the player sort, play,
 * create, or go back. _Ready finds the buttons, joins the four sort buttons into one radio group,
 * and starts the first fetch. If TmpLevelBrowserSceneData holds a level ID, it also shows a
 * one-time feedback popup for that level. RefreshList rebuilds the rows from the server response.
 * It is guarded by refreshMutex, which _Process mirrors every frame into the refresh button's
 * disabled state and the loading overlay's visibility. Each row's play button is bound to
 * PlayLevel with that row's level, and PlayLevel turns it into a PlayCustomLevelGameState before
 * switching to the game scene.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using APIBase;
using APIBase.DTO;
using Base;
using Base.Card;
using Base.Utils;
using CardStuff.Service;
using CardStuff.Utils;
using Core.Card;
using Godot;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace CardStuff.Scene
{
    public class LevelBrowserScene : Control
    {
        private readonly APIClient apiClient = new APIClient();

        /// <summary>
        /// Called by a row's play button through the signal binding; the bound argument's r field
        /// holds the LevelResponse. The name and content are decoded from Base64 fields. The first
        /// non-null Hero card supplies the player base ID. If the level has no hero card, the
        /// method returns and the scene does not change.
        /// </summary>
        [UsedImplicitly]
        public void PlayLevel(W /* LevelResponse */ wLevelResponse)
        {
            var levelResponse = (LevelResponse)wLevelResponse.r;
            var levelName = Encodings.DecodeLevelName(levelResponse.NameBase64);
            var cards = LeveleditorScene.ParseLevelContentFromRawString(Encodings.DecodeLevelContent(levelResponse.ContentBase64));
            var firstPlayerCard = cards.FirstOrDefault(c => c != default /* null */ && c.GetCardType() == CardType.Hero);
            if (firstPlayerCard == default /* null */)
                return;
            var firstPlayerBaseID = firstPlayerCard.BaseID;
            
            GameStateService.SetLevel(new PlayCustomLevelGameState(cards, firstPlayerBaseID, levelName, levelResponse.Id));
            // Any stored level save is removed so the chosen level starts from the state just set.
            SaveSystem.DeleteSave(GameType.Level);
            GetTree().ChangeScene("res://scenes/root.tscn");
        }

        /// <summary>
        /// True while a fetch is in flight. RefreshList returns immediately when it is set, and its
        /// finally block clears it.
        /// </summary>
        private bool refreshMutex = false;
        private Button refreshButton;
        private Button createButton;
        private Button sortByCreationDateButton;
        private Button sortByRatingButton;
        private Button sortByCompletionsButton;
        private Button sortByDifficultyButton;
        /// <summary>
        /// Starts as CreationDate to match the sort button marked pressed in _Ready.
        /// </summary>
        private LevelSortOrder levelSortOrder = LevelSortOrder.CreationDate;
        private Control loadingOverlay;
        
        public override void _Ready()
        {
            try
            {
                refreshButton = GetNode<Button>("%RefreshButton");
                createButton = GetNode<Button>("%CreateButton");
                loadingOverlay = GetNode<Control>("%LoadingOverlay");
                sortByRatingButton = GetNode<Button>("%SortByRating");
                sortByCompletionsButton = GetNode<Button>("%SortByCompletions");
                sortByCreationDateButton = GetNode<Button>("%SortByCreationDate");
                sortByDifficultyButton = GetNode<Button>("%SortByDifficulty");

                GetNode<Button>("%BackButton").Connect("pressed", this, nameof(Back));
                // A shared ButtonGroup keeps exactly one of the four sort buttons pressed at a
                // time.
                var sortButtonGroup = new ButtonGroup();
                sortByRatingButton.Group = sortButtonGroup;
                sortByCompletionsButton.Group = sortButtonGroup;
                sortByCreationDateButton.Group = sortButtonGroup;
                sortByDifficultyButton.Group = sortButtonGroup;

                createButton.Connect("pressed", this, nameof(Create));
                refreshButton.Connect("pressed", this, nameof(RefreshList));

                sortByRatingButton.Connect("pressed", this, nameof(SortByRating));
                sortByCompletionsButton.Connect("pressed", this, nameof(SortByCompletions));
                sortByCreationDateButton.Connect("pressed", this, nameof(SortByCreation));
                sortByDifficultyButton.Connect("pressed", this, nameof(SortByDifficulty));

                // Marks the creation-date button as the initial selection. The first fetch is
                // started explicitly on the next line.
                sortByCreationDateButton.Pressed = true;
                
                RefreshList();

                // The popup appears only when another scene left a level ID here. Clearing it
                // afterwards keeps the popup from appearing again on the next visit.
                if (TmpLevelBrowserSceneData.AskForFeedbackOnLevelID != null)
                {
                    var levelFeedbackPopup = ResourceLoader.Load<PackedScene>("res://scenes/level_feedback_popup.tscn").Instance<LevelFeedbackPopupScene>();
                    
                    AddChild(levelFeedbackPopup);
                    
                    // The popup gets this scene as the root node it passes to the API call.
                    levelFeedbackPopup.Link(TmpLevelBrowserSceneData.AskForFeedbackOnLevelID.Value, this);
                    
                    levelFeedbackPopup.PopupExclusive = true;
                    levelFeedbackPopup.PopupCentered();
                    // Z index 100 draws the popup above the level list.
                    VisualServer.CanvasItemSetZIndex(levelFeedbackPopup.GetCanvasItem(), 100);

                    TmpLevelBrowserSceneData.AskForFeedbackOnLevelID = null;
                }
            }
            catch (Exception e)
            {
                return;
            }
        }

        /// <summary>
        /// Reflects the fetch state each frame, so the UI stays in sync without explicit updates
        /// from the async method.
        /// </summary>
        public override void _Process(float delta)
        {
            refreshButton.Disabled = refreshMutex;
            loadingOverlay.Visible = refreshMutex;
        }

        /// <summary>
        /// Each sort handler ignores a press on the order already active, so no duplicate fetch is
        /// made. Otherwise it stores the new order and calls RefreshList, which returns at once if
        /// a fetch is still running.
        /// </summary>
        private void SortByRating()
        {
            if (levelSortOrder == LevelSortOrder.RatingsOverall)
                return;
            levelSortOrder = LevelSortOrder.RatingsOverall;
            RefreshList();
        }
        
        private void SortByCompletions()
        {
            if (levelSortOrder == LevelSortOrder.CompletionsOverall)
                return;
            levelSortOrder = LevelSortOrder.CompletionsOverall;
            RefreshList();
        }
        
        private void SortByCreation()
        {
            if (levelSortOrder == LevelSortOrder.CreationDate)
                return;
            levelSortOrder = LevelSortOrder.CreationDate;
            RefreshList();
        }
        
        private void SortByDifficulty()
        {
            if (levelSortOrder == LevelSortOrder.DifficultyHighest)
                return;
            levelSortOrder = LevelSortOrder.DifficultyHighest;
            RefreshList();
        }
        
        private void Create()
        {
            GetTree().ChangeScene("res://scenes/leveleditor.tscn");
        }

        /// <summary>
        /// async void, so callers do not wait for it. The mutex check and set happen before the
        /// first await, which keeps a second call from starting a parallel fetch.
        /// </summary>
        private async void RefreshList()
        {
            if (refreshMutex)
                return;
            refreshMutex = true;
            
            try
            {
                // Loaded once per refresh and used to show the completed icon on each row.
                var metaSaveState = MetaSaveSystem.LoadOrDefault();
                
                var levelsResponse = await apiClient.GetLevels(this, levelSortOrder);
                // A null response leaves the rows already shown unchanged.
                if (levelsResponse != null)
                {
                    var scrollArea = GetNode<Control>("%LevelList");

                    // Children are removed back to front. RemoveChild detaches each one at once,
                    // so old and new rows never coexist, and QueueFree frees it later.
                    for (var i = scrollArea.GetChildCount() - 1; i >= 0; i--)
                    {
                        var child = scrollArea.GetChild(i);
                        scrollArea.RemoveChild(child);
                        child.QueueFree();
                    }
                    
                    var packedScene = (PackedScene)ResourceLoader.Load("res://scenes/level_list_item.tscn");
                    for (var i = 0; i < levelsResponse.Length; i++)
                    {
                        var level = levelsResponse[i];
                        var item = packedScene.Instance<Control>();
                            
                        var label = item.GetNode<Label>("%LevelName");
                        var creatorName = item.GetNode<Label>("%CreatorName");
                        var scoreLabel = item.GetNode<Label>("%DifficultyScore");
                        var percentageUpvotesLabel = item.GetNode<Label>("%PercentageUpvotes");
                        var completionsLabel = item.GetNode<Label>("%Completions");
                        var creationDateLabel = item.GetNode<Label>("%CreationDate");
                        var completedIcon = item.GetNode<TextureRect>("%CompletedIcon");
                        var playButton = item.GetNode<Button>("%PlayButton");
                        var bg = item.GetNode<ColorRect>("%BG");
                        
                        // Both ratings are fractions or null; multiplying by 100 gives a
                        // percentage. For example, 0.4567 displays as "45.67%", and null displays
                        // as "N/A".
                        var levelSuccessRating = APIBase.Utils.ScoreRatings(level.ThumbsUp, level.Completions);
                        var difficultyScore = APIBase.Utils.DifficultyRatings(level.Completions, level.Attempts);
                        
                        label.Text = Encodings.DecodeLevelName(level.NameBase64);
                        creatorName.Text = Encodings.DecodeUsername(level.CreatorUsernameBase64);
                        scoreLabel.Text =
                            difficultyScore != null
                                ? $"{difficultyScore.Value * 100:0.00}%"
                                : "N/A";
                        percentageUpvotesLabel.Text =
                            levelSuccessRating != null
                                ? $"{levelSuccessRating.Value * 100:0.00}%"
                                : "N/A";
                        completionsLabel.Text = $"{level.Completions}";
                        // Invariant culture keeps the date format the same on every locale; the
                        // date and time go on two lines.
                        creationDateLabel.Text = $"{level.CreationDate.ToString("yyyy-MM-dd\nHH:mm:ss", CultureInfo.InvariantCulture)}";
                        completedIcon.Visible = metaSaveState.IsLevelCompleted(level.Id);
                        playButton.Connect("pressed", this, nameof(PlayLevel), SignalUtils.BindParams(new W(level)));
                        // Rows alternate shading: index 0 gets a black background at 0.3 alpha,
                        // index 1 is transparent, and so on.
                        bg.Color = new Color(0f, 0f, 0f, i % 2 == 1 ? 0f : 0.3f);
                        scrollArea.AddChild(item);
                    }
                }
            }
            catch (Exception e)
            {
                // ignored
            }
            finally
            {
                // Runs even when the request or row building throws, so the refresh button and
                // overlay are always released.
                refreshMutex = false;
            }
        }

        /// <summary>
        /// Public because it is connected by name to the back button's "pressed" signal.
        /// </summary>
        public void Back()
        {
            GetTree().ChangeScene("res://scenes/main_menu.tscn");
        }
    }
}
