using Base.Utils;
using CardStuff.Analytics;
using CardStuff.Service;
using CardStuff.Utils;
using Godot;

/// <summary>
/// Shown between floors: names the tower and the floor, counts the floor as started, and moves on
/// to the board after two seconds or on a click.
/// </summary>
public class FloorTransitionScene : Control
{
    private int ticks;

    public override void _Ready()
    {
        var run = GameStateService._GetDungeonRunOrDefault();
        var lang = OptionsService.GetOrDefault().Language;
        VisualServer.SetDefaultClearColor(LevelClearColor.GetFromTargetID(run.TargetID));
        GetNode<Label>("%Title").Text = EmbarkTarget.GetEmbarkTarget(run.HeroClass, run.TargetID).Name;
        GetNode<Label>("%Floor").Text = StringFormatter.MyFormat(TranslationServer.Translate("Floor {x} of {y}"),
            ("x", RomanNumerals.To(run.NonLoopingFloor + 1, true, lang)),
            ("y", RomanNumerals.To(DungeonRunBuilder.NumFloors(run.TargetID), true, lang)));
        GodotAnalyticsHelper.FloorStarted(this, run.NonLoopingFloor, run.TargetID);
    }

    public override void _PhysicsProcess(float delta)
    {
        if (ticks >= 0 && (++ticks > 120 || Input.IsMouseButtonPressed((int)ButtonList.Left) || Input.IsActionJustPressed("ui_accept")))
        {
            ticks = -1;
            GetTree().ChangeScene("res://scenes/root.tscn");
        }
    }
}
