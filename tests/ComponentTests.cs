// Components the engine starts, in the example's level or made as a scene makes them.
using UnityEngine;
using Xunit;
using static EventAction.Trigger;

public class ComponentTests : GameTest
{
    [Theory]
    [InlineData(OnClick, "tap", 1)]
    [InlineData(OnClick, "tap locked button", 0)]
    [InlineData(OnPress, "tap", 1)]
    [InlineData(OnRelease, "tap", 1)]
    [InlineData(OnMouseOver, "hover twice", 1)]
    [InlineData(OnMouseOut, "deselect", 1)]
    [InlineData(OnMouseOver, "select", 0)]
    [InlineData(OnEnable, "hide and show", 1)]
    [InlineData(OnDisable, "hide and show", 1)]
    [InlineData(Custom, "tap", 0)]
    [InlineData(Custom, "play", 1)]
    public void EventAction_runs_its_actions_on_its_trigger(EventAction.Trigger trigger, string how, int runs)
    {
        var go = new GameObject("Button");
        var action = go.AddComponent<EventAction>();
        action.trigger = trigger;
        int ran = 0;
        action.actions.AddListener(() => ran++);

        switch (how)
        {
            case "tap": TouchScript.Touch.Tap(go); break;
            case "tap locked button": go.AddComponent<UIButton>().enabled = false; TouchScript.Touch.Tap(go); break;
            case "hover twice": go.SendMessage("OnHover", true); go.SendMessage("OnHover", true); break;
            case "deselect": go.SendMessage("OnSelect", false); break;
            case "select": go.SendMessage("OnSelect", true); break;
            case "hide and show": go.SetActive(false); go.SetActive(true); break;
            case "play": action.Play(); break;
        }
        Assert.Equal(runs, ran);
    }

    [Fact]
    public void PositionRestriction_keeps_x_within_its_range()
    {
        Open(1);
        Walk("RightButton"); // the kitchen's slider
        var restriction = Get<PositionRestriction>("Slider");
        var slider = restriction.transform;

        // Pushes the slider 40 units past `to`; one frame later its x is exactly `to` again, and
        // the same happens 40 units below `from`.
        slider.localPosition = new Vector3(restriction.to + 40, slider.localPosition.y, 0);
        Engine.Frame();
        Assert.Equal(restriction.to, slider.localPosition.x);
        slider.localPosition = new Vector3(restriction.from - 40, slider.localPosition.y, 0);
        Engine.Frame();
        Assert.Equal(restriction.from, slider.localPosition.x);
    }

    [Fact]
    public void SliderTransformer_moves_y_on_a_parabola_between_swapped_borders()
    {
        Open(1);
        Walk("RightButton"); // borders laid out reversed: x 0..-300, y -350..-250
        var slider = Go("Slider").transform;

        slider.localPosition = new Vector3(-150, 0, 0);
        Engine.Frame();
        // Half of the 300-unit x range gives 0.5, squared 0.25; a quarter of the 100-unit y span
        // is 25, and the reversed borders make it -25.
        Assert.Equal(-25f, slider.localPosition.y, 3); // (-250 - -350 reversed) * (-150 / 300)^2

        // A SliderTransformer built in code, with its target, border2X 300 and border2Y 100 set
        // before the frame runs.
        var knob = new GameObject("Knob").transform; // a separate target moves instead of the slider
        knob.localPosition = new Vector3(150, 0, 0);
        var transformer = new GameObject("Rail").AddComponent<SliderTransformer>();
        (transformer.target, transformer.border2X, transformer.border2Y) = (knob, 300, 100);
        Engine.Frame();
        // The knob at x 150 is half of 300, squared 0.25, times 100 gives y 25; the Rail's own
        // transform keeps y 0.
        Assert.Equal((25f, 0f), (knob.localPosition.y, transformer.transform.localPosition.y));
    }

    [Fact]
    public void GridTester_sets_cell_snap_at_start()
    {
        Open(1);
        Walk("RightButton");
        // Read after the move to the kitchen, where the shelf's grid is expected to hold CellSnap.
        Assert.Equal(UIGrid.Arrangement.CellSnap, Get<UIGrid>("Shelf").arrangement);
    }

    [Fact]
    public void UIButtonFix_hides_a_move_button_without_destination()
    {
        Open(1);
        // After one second the hall's BackButton is fully faded and RightButton fully shown.
        Engine.Run(1);
        Assert.Equal(0f, Alpha("BackButton"));
        Assert.Equal(1f, Alpha("RightButton"));
    }

    [Fact]
    public void StatesButton_shows_the_next_sprite_and_wraps()
    {
        Open(1);
        Walk("RightButton");
        UISprite off = Get<UISprite>("LampOff"), on = Get<UISprite>("LampOn");

        // The first tap switches LampOff to LampOn; the second goes past the last sprite and back
        // to the first.
        Tap("Lamp");
        Assert.Equal((false, true), (off.enabled, on.enabled));
        Tap("Lamp");
        Assert.Equal((true, false), (off.enabled, on.enabled));
    }
}
