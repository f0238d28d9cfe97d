/*
 * Lets the player pick a level for each of six run accessibility options through groups of toggle
 * buttons, and turns those picks back into an options object. _Ready fills each group from the
 * Button children of a named container. BeforeShow presses the button whose index equals each
 * stored value, and GetFinalAOAndDifficulty reads the pressed indices back. So a button's position
 * among its container's children is the value it stands for, and _Ready must run before
 * BeforeShow. While visible, the popup consumes navigation releases and re-anchors itself to the
 * full rect after layout changes.
 */
using Base.MyFont;
using Base.Utils;
using CardStuff.Utils;
using Godot;

namespace CardStuff.Nodes
{
    public class RunAccessibilityOptionsPopupNode : PopupPanel
    {
        /// <summary>
        /// Each group is filled in _Ready in child order. A button's index in its group is both the
        /// value written to the matching option field and the value read from it.
        /// </summary>
        private readonly OrderedButtonGroup monsterAttackBG = new OrderedButtonGroup();
        private readonly OrderedButtonGroup monsterHealthBG = new OrderedButtonGroup();
        private readonly OrderedButtonGroup numMonstersBG = new OrderedButtonGroup();
        private readonly OrderedButtonGroup starterWeaponBG = new OrderedButtonGroup();
        private readonly OrderedButtonGroup backtrackingAO = new OrderedButtonGroup();
        private readonly OrderedButtonGroup heroHealthBG = new OrderedButtonGroup();

        /// <summary>
        /// Stays at Default until BeforeShow supplies options, so the button lookups always have
        /// values to read.
        /// </summary>
        private RunAccessibilityOptions initAO = RunAccessibilityOptions.Default;
        private int hash;
        private int numInvariantUpdates;

        public void BeforeShow(RunAccessibilityOptions ao)
        {
            // A null argument is treated as the default options, and then every group shows the
            // Default levels.
            initAO = ao ?? RunAccessibilityOptions.Default;

            ((BaseButton)monsterAttackBG.GetButtonByIndex(initAO.LessRegularMonsterAttack)).Pressed = true;
            ((BaseButton)monsterHealthBG.GetButtonByIndex(initAO.LessRegularMonsterHealth)).Pressed = true;
            ((BaseButton)numMonstersBG.GetButtonByIndex(initAO.LessMonstersInDeck)).Pressed = true;
            ((BaseButton)starterWeaponBG.GetButtonByIndex(initAO.MoreAutoEquipStarterWeaponUses)).Pressed = true;
            ((BaseButton)backtrackingAO.GetButtonByIndex(initAO.LessPunishingBacktracking)).Pressed = true;
            ((BaseButton)heroHealthBG.GetButtonByIndex(initAO.MoreHeroHealth)).Pressed = true;
        }

        public (RunAccessibilityOptions, int) GetFinalAOAndDifficulty()
        {
            // Each field takes the index of the pressed button in its group, in the same index
            // space that BeforeShow used.
            var ao = new RunAccessibilityOptions
            {
                LessRegularMonsterAttack = monsterAttackBG.GetPressedButtonIndex(),
                LessRegularMonsterHealth = monsterHealthBG.GetPressedButtonIndex(),
                LessMonstersInDeck = numMonstersBG.GetPressedButtonIndex(),
                MoreAutoEquipStarterWeaponUses = starterWeaponBG.GetPressedButtonIndex(),
                LessPunishingBacktracking = backtrackingAO.GetPressedButtonIndex(),
                MoreHeroHealth = heroHealthBG.GetPressedButtonIndex(),
            };

            // Selections that compare equal to Default give (null, 0). Any other selection gives
            // the built options with -1 as the second value.
            if (ao == RunAccessibilityOptions.Default)
                return (null, 0);
            return (ao, -1);
        }

        public override void _Ready()
        {
            base._Ready();

            GetNode<Godot.Button>("%CloseButton").Connect("pressed", this, nameof(ClickOnCloseButton));
            // Z index 100 draws the popup above canvas items that have a lower z index.
            VisualServer.CanvasItemSetZIndex(GetCanvasItem(), 100);

            foreach (object child in GetNode<Godot.Control>("%MonsterAttack").GetChildren())
                if (child is Godot.Button btn)
                    monsterAttackBG.Add(btn);
            foreach (object child in GetNode<Godot.Control>("%MonsterHealth").GetChildren())
                if (child is Godot.Button btn)
                    monsterHealthBG.Add(btn);

            foreach (object child in GetNode<Godot.Control>("%NumMonsters").GetChildren())
                if (child is Godot.Button btn)
                    numMonstersBG.Add(btn);
            foreach (object child in GetNode<Godot.Control>("%AutoEquipStarterWeapon").GetChildren())
                if (child is Godot.Button btn)
                    starterWeaponBG.Add(btn);

            foreach (object child in GetNode<Godot.Control>("%Backtracking").GetChildren())
                if (child is Godot.Button btn)
                    backtrackingAO.Add(btn);

            foreach (object child in GetNode<Godot.Control>("%HeroHealth").GetChildren())
                if (child is Godot.Button btn)
                    heroHealthBG.Add(btn);
        }

        public override void _UnhandledInput(InputEvent @event)
        {
            if (!Visible)
                return;
            // While the popup is visible these releases are consumed, so they do not reach
            // unhandled-input handlers further along. All three branches do the same thing.
            if (@event.IsActionReleased("ui_accept") || @event.IsActionReleased("ui_inspect"))
                AcceptEvent();
            else if (@event.IsActionReleased("ui_left") || @event.IsActionReleased("ui_right")
                                                        || @event.IsActionReleased("ui_up") ||
                                                        @event.IsActionReleased("ui_down"))
                AcceptEvent();
            else if (@event.IsActionReleased("ui_cancel"))
                AcceptEvent();
        }

        public override void _Notification(int what)
        {
            // Closes the popup when notification 1007 arrives while it is shown.
            if (what == 1007 && Visible)
                ClosePopup();
        }

        public override void _Process(float delta)
        {
            base._Process(delta);

            if (Visible)
            {
                // hash is only updated while visible, so a layout change made while hidden is
                // picked up on the first visible frame.
                int newHash = Invariants.Hash;
                if (hash != newHash)
                {
                    // Each change schedules the full-rect re-anchoring for this frame and the next
                    // one.
                    numInvariantUpdates = 2;
                    hash = newHash;
                }

                if (numInvariantUpdates > 0)
                {
                    InvariantsWereUpdated();
                    numInvariantUpdates--;
                }
            }
        }

        private void InvariantsWereUpdated()
        {
            this.SetMarginsAndAnchorsToFullRect();
        }

        private void ClickOnCloseButton()
        {
            // Deferred, so the hide runs at idle time after the button's pressed signal has been
            // handled.
            CallDeferred(nameof(ClosePopup));
        }

        private void ClosePopup()
        {
            Hide();
        }
    }
}
