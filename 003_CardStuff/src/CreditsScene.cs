/*
 * Credits screen whose rich-text links open through the OS shell; the Back button, the cancel
 * action or the system go-back request all return to the main menu.
 */
using Godot;

public class CreditsScene : Control
{

    // Called when the node enters the scene tree for the first time.
    public override void _Ready()
    {
        GetNode<Button>("%BackButton").Connect("pressed", this, nameof(Back));
        GetNode<RichTextLabel>("%Sam").Connect("meta_clicked", this, nameof(MetaClicked));
        GetNode<RichTextLabel>("%Attributions").Connect("meta_clicked", this, nameof(MetaClicked));
        // Focusing the Back button at start lets a controller leave the screen straight away.
        SetupControllerInput(true);
        GetNode<Button>("%BackButton").MarginTop = 20f + Base.Utils.Invariants.TopSafeAreaMargin;
        GetNode<Control>("%MarginContainer").MarginTop = Base.Utils.Invariants.TopSafeAreaMargin;
    }

    void SetupControllerInput(bool init)
    {
        if (init)
            this.GetNode<Control>("%BackButton").GrabFocus();
    }

    public override void _Notification(int what)
    {
        switch (what)
        {
            case MainLoop.NotificationWmGoBackRequest:
                Back();
                break;
        }
    }

    public override void _Input(InputEvent @event)
    {
        // Unlike the library scene, this reacts to the press itself, in _Input, before any GUI
        // control handles it.
        if (@event.IsActionPressed("ui_cancel"))
        {
            Back();
        }
    }

    void MetaClicked(string meta)
    {
        // meta is the URL of the clicked link in the rich text.
        OS.ShellOpen(meta);
    }

    void Back()
    {
        this.GetTree().ChangeScene("res://scenes/main_menu.tscn");
    }
}
