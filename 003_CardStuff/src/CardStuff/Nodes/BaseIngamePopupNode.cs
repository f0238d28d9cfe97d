/*
 * Base for in-game popups. It draws at z index 50 and holds the game context, plus a root control
 * and a triggering entity that Init must set before subclasses use them.
 */
using Godot;

namespace CardStuff.Nodes {
    public abstract class BaseIngamePopupNode : PopupPanel {
        protected GameContext context;
        protected Control root;

        protected IGameOrSimEntity openedTriggerEntity;

        public abstract void BeforeOpen();

        public override void _Ready() {
            base._Ready();

            context = Contexts.sharedInstance.game;
            VisualServer.CanvasItemSetZIndex(GetCanvasItem(), 50);
        }

        public void Init(IGameOrSimEntity eventEntity, Control root) {
            this.root = root;
            openedTriggerEntity = eventEntity; 
        }
    }
}
