// The rules the jobs rest on: scaling, the sequence puzzle's order and drops, the inventory's slots.
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the rules the scene behaviour rests on: how RatioFixer and Adjuster scale colliders,
/// widgets, transforms and vectors, how SequencePuzzle accepts taps, and how Inventory places and
/// reports items. The scaling tests share Fixer, Box and Polygon, so every expected number comes
/// from the same starting shapes and a 0.75 factor. The puzzle test gives its triggers a TapGesture
/// so that simulated taps reach them. The inventory test loads scene 1 and counts its pick-up and
/// present events.
/// </summary>
public class RuleTests : GameTest
{
    // A RatioFixer started on a 4:3 screen: factor 0.75 against 16:9.
    static RatioFixer Fixer()
    {
        // 1440 against a 16:9 target yields the 0.75 factor used by the expected values below, and
        // it is set before Initialize so the factor is computed from it.
        Screen.width = 1440;
        var fixer = new GameObject("RatioFixer").AddComponent<RatioFixer>();
        fixer.Initialize(16 / 9f);
        return fixer;
    }

    static BoxCollider2D Box()
    {
        var box = new GameObject("Box").AddComponent<BoxCollider2D>();
        // A 100x40 box offset by (8, 4) is the shared starting shape for collider scaling.
        box.size = new Vector2(100, 40);
        box.offset = new Vector2(8, 4);
        return box;
    }

    static PolygonCollider2D Polygon()
    {
        var poly = new GameObject("Polygon").AddComponent<PolygonCollider2D>();
        // Two points, (4, 8) and (-8, 4), so scaling on each axis shows on both signs.
        poly.SetPath(0, new[] { new Vector2(4, 8), new Vector2(-8, 4) });
        return poly;
    }

    [Fact]
    public void RatioFixer_scales_each_collider_overload_on_its_own_axes()
    {
        var fixer = Fixer();
        var all = Box();
        // With two flags the width is always scaled, the second flag adds the height, and the
        // first decides whether the offset follows: true, true scales all four numbers by 0.75,
        // while false, false changes only the width.
        fixer.Adjust(all, true, true);
        var widthOnly = Box();
        fixer.Adjust(widthOnly, false, false);
        var heightAndY = Box();
        // The four-flag form picks each part on its own; here only the height and the offset's y
        // change.
        fixer.Adjust(heightAndY, false, true, false, true);
        var byFactor = Box();
        // The factor form scales the width and both offset components: size 100x40 becomes 50x40
        // and offset (8, 4) becomes (4, 8).
        fixer.Adjust(byFactor, new Vector2(0.5f, 2));
        Assert.Equal((new Vector2(75, 30), new Vector2(6, 3)), (all.size, all.offset));
        Assert.Equal((new Vector2(75, 40), new Vector2(8, 4)), (widthOnly.size, widthOnly.offset));
        Assert.Equal((new Vector2(100, 30), new Vector2(8, 3)), (heightAndY.size, heightAndY.offset));
        Assert.Equal((new Vector2(50, 40), new Vector2(4, 8)), (byFactor.size, byFactor.offset));

        var xOnly = Polygon();
        fixer.Adjust(xOnly, true, false); // polygon points: x only, whatever withYOxis says
        var both = Polygon();
        // The four-flag polygon form can scale y as well; here both coordinates are multiplied by
        // 0.75, so (4, 8) becomes (3, 6).
        fixer.Adjust(both, true, true, false, false);
        var factor = Polygon();
        // With an explicit factor the points take it on both axes: (4, 8) becomes (2, 16).
        fixer.Adjust(factor, new Vector2(0.5f, 2), false);
        Assert.Equal(new[] { new Vector2(3, 8), new Vector2(-6, 4) }, xOnly.GetPath(0));
        Assert.Equal(new[] { new Vector2(3, 6), new Vector2(-6, 3) }, both.GetPath(0));
        Assert.Equal(new[] { new Vector2(2, 16), new Vector2(-4, 8) }, factor.GetPath(0));
    }

    [Fact]
    public void RatioFixer_and_Adjuster_truncate_widgets_and_scale_positions_around_the_origin()
    {
        var fixer = Fixer();
        var widget = new GameObject("Widget").AddComponent<UIWidget>();
        widget.width = widget.height = 101;
        fixer.Adjust(widget, false);
        Assert.Equal((75, 101), (widget.width, widget.height)); // 75.75 truncated
        // With true both sides scale from the current 75x101: 56.25 and 75.75 truncate to 56 and
        // 75.
        fixer.Adjust(widget, true);
        Assert.Equal((56, 75), (widget.width, widget.height));

        var t = new GameObject("T").transform;
        t.position = new Vector3(4, 8, 1);
        // Positions are scaled around the origin, so x 4 becomes 3, and with the flag false y and
        // z stay as they are.
        fixer.Adjust(t, false);
        Assert.Equal(new Vector3(3, 8, 1), t.position);
        var v = new Vector3(4, 8, 1);
        // The ref vector form with false, true scales only y: 8 becomes 6.
        fixer.Adjust(ref v, false, true);
        Assert.Equal(new Vector3(4, 6, 1), v);

        IAdjuster adjuster = new Adjuster(); // the banner's factor, through RatioFixer
        // A (0.5, 0.5) factor halves only the width here: 56 becomes 28 and the height stays 75.
        adjuster.Adjust(widget, new Vector2(0.5f, 0.5f));
        Assert.Equal((28, 75), (widget.width, widget.height));
        // With false the factor reaches only x, 3 * 2 = 6; the two-argument call after it halves
        // both x and y, giving (3, 4).
        adjuster.Adjust(t, new Vector2(2, 2), false);
        Assert.Equal(new Vector3(6, 8, 1), t.position);
        adjuster.Adjust(t, new Vector2(0.5f, 0.5f));
        Assert.Equal(new Vector3(3, 4, 1), t.position);
        var box = Box();
        // For a box the factor halves the width and the offset, 100 to 50 and (8, 4) to (4, 2),
        // while the height stays 40.
        adjuster.Adjust(box, new Vector2(0.5f, 0.5f));
        Assert.Equal((new Vector2(50, 40), new Vector2(4, 2)), (box.size, box.offset));
    }

    [Fact]
    public void Sequence_puzzle_takes_repeated_triggers_in_order_drops_on_a_wrong_one_and_stops_when_solved()
    {
        TapTrigger Trigger(string name)
        {
            // Each trigger gets its TapGesture before the TapTrigger is added, so simulated taps
            // are delivered to it.
            var go = new GameObject(name);
            go.AddComponent<TapGesture>();
            return go.AddComponent<TapTrigger>();
        }
        TapTrigger a = Trigger("A"), b = Trigger("B");
        var puzzle = new GameObject("Puzzle").AddComponent<SequencePuzzle>();
        // A appears twice, so a second A is right only at the third step; the puzzle must go by
        // position, not by which triggers it has already seen.
        puzzle.correctSequence = new List<BaseTrigger> { a, b, a };
        // Initialize runs with null arguments, and the puzzle starts inactive, so taps before
        // SetActivePuzzle are ignored.
        puzzle.Initialize(null, null);
        int continued = 0, dropped = 0, solved = 0;
        puzzle.onSequenceContinue.AddListener(() => continued++);
        puzzle.onSequenceDroped.AddListener(() => dropped++);
        puzzle.onSolved.AddListener(() => solved++);

        TouchScript.Touch.Tap(a.gameObject); // not active yet: ignored
        puzzle.SetActivePuzzle(true);
        TouchScript.Touch.Tap(a.gameObject);
        TouchScript.Touch.Tap(a.gameObject); // wrong: starts over
        // The first A continued, the second A arrived when B was due and dropped the progress, and
        // the expected trigger is back at the start of the sequence.
        Assert.Equal((1, 1, 0), (continued, dropped, solved));
        Assert.Same(a, puzzle.GetNextRightTrigger());

        // A full A, B, A run adds two continues and raises onSolved once, so the last step counts
        // as solved rather than as a third continue.
        foreach (var t in new[] { a, b, a }) TouchScript.Touch.Tap(t.gameObject);
        Assert.Equal((3, 1, 1), (continued, dropped, solved));
        TouchScript.Touch.Tap(b.gameObject); // solved: nothing more is taken
        TouchScript.Touch.Tap(a.gameObject);
        Assert.Equal((3, 1, 1), (continued, dropped, solved));
    }

    [Fact]
    public void Inventory_fills_the_first_empty_spare_compacts_its_ids_and_ignores_items_when_full()
    {
        Open(1);
        var inv = Inventory.Instance;
        Item screwdriver = Get<Item>("ItemScrewdriver"), fuse = Get<Item>("ItemFuse"), key = Get<Item>("ItemKey");
        int picked = 0, presented = 0;
        inv.itemPickedUp += i => picked++;
        inv.presentItem += i => presented++;

        // A null entry leaves the first spare empty and is skipped in the id list, which then
        // holds only 2.
        inv.LoadState(new[] { null, fuse });
        Assert.Equal(new uint[] { 2 }, inv.GetItemsInside());
        Assert.Equal(Go("Spare1").transform.localPosition, inv.ItemSlotPosition(null)); // the first empty spare
        // An item that is not held reports a zero position.
        Assert.Equal(Vector3.zero, inv.ItemSlotPosition(key));
        // The key fills the empty Spare1, and the screwdriver is taken twice, each copy in its own
        // slot, so id 1 appears twice.
        inv.PickUpItem(key);
        inv.PickUpItem(screwdriver);
        inv.PickUpItem(screwdriver);
        Assert.Equal(new uint[] { 3, 2, 1, 1 }, inv.GetItemsInside());
        Assert.Equal(Go("Spare1").transform.localPosition, inv.ItemSlotPosition(key));

        inv.PickUpItem(fuse); // all full: not stored, still reported
        Assert.Equal(new uint[] { 3, 2, 1, 1 }, inv.GetItemsInside());
        // Both events fire on every pick-up, including the one that found no room, so each count
        // is 4.
        Assert.Equal((4, 4), (picked, presented));
    }
}
