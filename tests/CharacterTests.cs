/*
 * Checks how heroes and snowgies behave by building a saved world, dragging characters with
 * Player, and reading their components, the log and CharacterManager. SavedCharacter's two numbers
 * are the ground x and z a character starts at, as the walk and manager tests show. Heroes are
 * fetched by type with Hero, and positions are compared through Ground. The reaction and facing
 * test sets positions, desires and states directly and then calls DetermineReactionState or
 * CheckFacing, so it checks those rules without waiting on the AI's own choices.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The characters' jobs: heroes living by their desires, moving a character, sitting on a building, parties
/// and snowgies; and the rules they rest on.
/// </summary>
public class CharacterTests : GameTest
{
    /// <summary>A finished house on cells (1..2, 3..4), its seat at (0.5, 2.5).</summary>
    private static readonly string House = SavedHouse(1, 3);

    /// <summary>
    /// Single throws unless exactly one hero has the type. The manager test relies on its two saved
    /// Elsas having become one by the time this runs.
    /// </summary>
    private static HeroCharacter Hero(Character.Type type)
    {
        return Object.FindObjectsOfType<HeroCharacter>().Single(h => h.characterType == type);
    }

    /// <summary>
    /// The end point is the world point seen through the current camera, with its z set to 0.
    /// </summary>
    private void DragTo(Character character, Vector3 world)
    {
        Vector3 to = Camera.main.WorldToScreenPoint(world);
        Player.Drag(InputScript.PointOf(character.gameObject), new Vector3(to.x, to.y, 0f), 20);
    }

    /// <summary>
    /// Every distance check goes through GroundVector of the transform position, so the expected
    /// points below are written with y 0.
    /// </summary>
    private static Vector3 Ground(Component c)
    {
        return CharacterPathfinder.GroundVector(c.transform.position);
    }

    [Fact]
    public void HeroesWalkToWhatTheyDesireTalkBackCarryARiderAndSwimInTheRiver()
    {
        // Five heroes at saved x, z spots. Sven at (3, 3) is the mount, and Olaf at (2, 7) is the
        // swimmer the flags watch.
        Globe(SavedCharacter("Elsa", 3, 5) + SavedCharacter("Anna", 2, 4) + SavedCharacter("Kristoff", 4, 4) + SavedCharacter("Olaf", 2, 7) + SavedCharacter("Sven", 3, 3));
        Enter();
        SvenRide sven = Find<SvenRide>();
        Animator olaf = Hero(Character.Type.Olaf).GetComponentInChildren<Animator>();
        bool ridden = false, swam = false, walked = false, talked = false;
        // Up to 60 rounds of wait 15, ending once all four flags are set. The first three flags
        // use |=, so a moment seen once stays counted, while talked is recounted from the whole
        // log each round.
        for (int i = 0; i < 60 && !(ridden && swam && walked && talked); i++)
        {
            Play("wait 15");
            // Riding counts only while the rider's transform is parented to Sven's.
            ridden |= sven.rider != null && sven.rider.transform.parent == sven.transform;
            // Swimming needs both the Swim state and the animator's transform sitting below its
            // parent, with local y under 0.
            swam |= olaf.currentState == "Swim" && olaf.transform.localPosition.y < 0f;
            // Elsa counts as walking once she is more than 0.5 from her saved (3, 0, 5).
            walked |= Vector3.Distance(new Vector3(3f, 0f, 5f), Ground(Hero(Character.Type.Elsa))) > 0.5f;
            // Counts distinct names before "(Clone) is Talking". For example, "Anna(Clone) is
            // Talking" and "Elsa(Clone) is Talking" make two, which is enough; one hero talking
            // twice still counts as one.
            talked = Regex.Matches(Log, @"(\w+)\(Clone\) is Talking").Select(m => m.Groups[1].Value).Distinct().Count() >= 2;
        }
        Assert.True(ridden, "Sven carries a rider");
        Assert.True(swam, "Olaf swims in the river");
        Assert.True(walked, "Elsa walks");
        Assert.True(talked, "a talked-to hero talks back");
    }

    [Fact]
    public void ADraggedHeroFollowsTheFingerAndLandsAnchoredWhereItIsDroppedButNotInShatterMode()
    {
        Globe(SavedCharacter("Elsa", 4, 5) + SavedCharacter("Anna", 3, 3));
        Enter();
        HeroCharacter elsa = Hero(Character.Type.Elsa);
        // In shatter mode the drag must not drop Elsa, so no "dropping: Elsa" line may appear.
        Play("tap @ShatterButton", "wait 5");
        DragTo(elsa, Cell(2, 6).transform.position);
        Assert.DoesNotContain("dropping: Elsa", Log);
        Play("tap @ShatterExitButton", "wait 5");

        // A drag done by hand without letting go: halfway, then onto cell (2, 6), then a wait, so
        // the held state can be checked mid-drag.
        Vector3 to = Camera.main.WorldToScreenPoint(Cell(2, 6).transform.position);
        Vector3 from = InputScript.PointOf(elsa.gameObject);
        Player.Down(from);
        Player.Move(Vector3.Lerp(from, to, 0.5f));
        Player.Move(to);
        Play("wait 10");
        Assert.True(elsa.pickedUp && !elsa.GetComponent<CharacterAI>().enabled);
        // Held over cell (2, 6), Elsa must be at exactly (2, 3, 6), at height 3, with her AI off.
        Assert.Equal(new Vector3(2f, 3f, 6f), elsa.transform.position);
        Player.Up();
        // After release and 25 waits she must be within 0.1 of (2, 0, 6) and below height 1.1,
        // with her AI and pathfinder back on.
        Play("wait 25");
        Assert.False(elsa.pickedUp);
        Assert.True(elsa.GetComponent<CharacterAI>().enabled && elsa.GetComponent<CharacterPathfinder>().enabled);
        Assert.True(Vector3.Distance(new Vector3(2f, 0f, 6f), Ground(elsa)) < 0.1f && elsa.transform.position.y < 1.1f, "landed on the cell " + elsa.transform.position);
        // The wander area is anchored where she landed: its centre's ground point is hers, and it
        // spans 4 by 4, two either side, inside the grid plane's bounds.
        Bounds wander = elsa.FindBoundsWithinAnchor(GridManager.instance.gridPlane.GetComponent<Collider>().bounds);
        Assert.Equal(Ground(elsa), CharacterPathfinder.GroundVector(wander.center));
        Assert.True(Mathf.Abs(wander.size.x - 4f) < 0.1f && Mathf.Abs(wander.size.z - 4f) < 0.1f, "two either side of the anchor, within the grid: " + wander.size);
        // character_drag must appear somewhere before "move_character, Elsa"; (.|\n)* lets the
        // match cross log lines.
        Assert.Matches("character_drag(.|\n)*move_character, Elsa", Log);
    }

    [Fact]
    public void AHeroDroppedOnABuildingSitsOnItsSeatUntilPickedUp()
    {
        // House at (1, 3) and Elsa at (4, 5). She is dropped on cell (2, 3), one of the house's
        // cells, not on the seat itself.
        Globe(House + SavedCharacter("Elsa", 4, 5));
        Enter();
        HeroCharacter elsa = Hero(Character.Type.Elsa);
        HeroCharacterAttachPoint seat = Find<HeroCharacterAttachPoint>();
        DragTo(elsa, Cell(2, 3).transform.position);
        Play("wait 60");
        // Sitting means that seat.occupier and elsa.home point at each other, that she stands
        // exactly at the seat and plays Sit, and that her Rigidbody is kinematic with the AI off.
        Assert.Equal(elsa, seat.occupier);
        Assert.Equal(seat, elsa.home);
        Assert.Equal(seat.transform.position, elsa.transform.position);
        Assert.Equal("Sit", elsa.GetComponentInChildren<Animator>().currentState);
        Assert.True(elsa.GetComponent<Rigidbody>().isKinematic && !elsa.GetComponent<CharacterAI>().enabled);
        Assert.Contains("attach_character, House, Elsa", Log);

        // Dragging her to (4, 5) frees the seat on both sides and gives her physics and AI back.
        DragTo(elsa, Cell(4, 5).transform.position);
        Play("wait 10");
        Assert.Null(seat.occupier);
        Assert.Null(elsa.home);
        Assert.True(!elsa.GetComponent<Rigidbody>().isKinematic && elsa.GetComponent<CharacterAI>().enabled);
    }

    [Fact]
    public void AHeroDroppedByTwoOthersStartsADancePartyAndASnowgieBothersHeroesAndSaysOof()
    {
        Globe(House + SavedCharacter("Elsa", 4, 1) + SavedCharacter("Anna", 3.5f, 4) + SavedCharacter("Kristoff", 4.5f, 4));
        Enter();
        HeroCharacter[] heroes = Object.FindObjectsOfType<HeroCharacter>();
        HeroCharacter anna = Hero(Character.Type.Anna), kristoff = Hero(Character.Type.Kristoff);
        // Anna is at (3.5, 4) and Kristoff at (4.5, 4), so the midpoint of their ground points is
        // about (4, 0, 4), and Vector3.back puts Elsa's drop at about (4, 0, 3).
        DragTo(Hero(Character.Type.Elsa), (Ground(anna) + Ground(kristoff)) / 2f + Vector3.back);
        // The party must exist straight after the drop, with no wait, and all three heroes' states
        // must start with Dance.
        PartyDesireSatisfier party = Find<PartyDesireSatisfier>();
        Assert.NotNull(party);
        Assert.All(heroes, h => Assert.StartsWith("Dance", h.GetComponentInChildren<Animator>().currentState));
        Play("wait 60");
        // After 60 waits the party must still exist and be every hero's userSetSatisfier.
        Assert.True(party != null && heroes.All(h => h.GetComponent<CharacterAI>().userSetSatisfier == party), "the party lasts while three dance");
        // A second identical drop starts a new party. The first is destroyed, so its reference
        // compares equal to null, and only one party remains.
        DragTo(Hero(Character.Type.Elsa), (Ground(anna) + Ground(kristoff)) / 2f + Vector3.back);
        Play("wait 3");
        Assert.True(party == null, "the guests left for the new party");
        Assert.Single(Object.FindObjectsOfType<PartyDesireSatisfier>());

        // The snowgie appears 1.5 along x, 1 up and 1.5 back from Anna. The loop polls up to 40
        // rounds of wait 15 for its bother sound.
        CharacterManager.instance.SpawnSnowgie(Ground(anna) + new Vector3(1.5f, 1f, -1.5f));
        for (int i = 0; i < 40 && !Log.Contains("Audio: SnowgieBother"); i++)
        {
            Play("wait 15");
        }
        Assert.Contains("Audio: SnowgieBother", Log);
        SnowgieCharacter snowgie = Find<SnowgieCharacter>();
        Play("wait 2");
        // While circling, its AI is off, it moves more than 0.1 in 15 waits, and some hero is
        // anchorDistance away from it, within 0.01.
        Assert.False(snowgie.GetComponent<CharacterAI>().enabled, "its AI is off while it circles a hero");
        Vector3 before = Ground(snowgie);
        Play("wait 15");
        Assert.True(Vector3.Distance(before, Ground(snowgie)) > 0.1f, "it circles");
        Assert.Contains(heroes, h => Mathf.Abs(Vector3.Distance(Ground(h), Ground(snowgie)) - snowgie.anchorDistance) < 0.01f);
        // Cell (2, 4) belongs to the house. After the drop, the cell under the snowgie must have
        // no occupier, so the snowgie does not end on the house.
        DragTo(snowgie, Cell(2, 4).transform.position);
        Play("wait 5");
        Assert.Null(GridManager.instance.GetGridLocationAtWorldPoint(snowgie.transform.position).Occupier);
        // A hero dropped onto it before, up from its own landing, it walks off.
        DragTo(kristoff, Ground(snowgie));
        // Kristoff, dropped at the snowgie's ground point, must put it in Oof within 20 waits.
        Play("wait 20");
        Assert.Equal("Oof", snowgie.GetComponentInChildren<Animator>().currentState);
    }

    [Fact]
    public void ACharacterMeetsASatisfierByItsReactionStateInRangeAndFacingIt()
    {
        Globe(SavedCharacter("Anna", 2, 4) + SavedCharacter("Elsa", 2, 2) + SavedCharacter("Sven", 3, 4));
        Enter();
        HeroCharacter anna = Hero(Character.Type.Anna);
        CharacterAI ai = anna.GetComponent<CharacterAI>();
        CharacterDesireSatisfier sven = Hero(Character.Type.Sven).GetComponent<CharacterDesireSatisfier>(), elsa = Hero(Character.Type.Elsa).GetComponent<CharacterDesireSatisfier>();
        // Anna stands one unit to Sven's -x side. The lambda sets the desire just before each
        // call, and the calls run as Assert.Equal enumerates, so each expected state pairs with
        // the desire set just before it; Look gives Talking with Sven.
        anna.transform.position = sven.transform.position - Vector3.right;
        Assert.Equal(new[] { Character.State.Talking, Character.State.Dancing, Character.State.Riding, Character.State.Talking },
            new[] { Desire.Type.Talk, Desire.Type.Dance, Desire.Type.Ride, Desire.Type.Look }.Select(d => { ai.currentDesire = d; return sven.DetermineReactionState(anna); }));
        anna.transform.position = elsa.transform.position - Vector3.right;
        // The desire is still Look from the last lambda call, and next to Elsa that gives Talking
        // too.
        Assert.Equal(Character.State.Talking, elsa.DetermineReactionState(anna));
        // A party placed 7 units to Anna's +x already counts, since she gets Playing at that
        // distance.
        PartyDesireSatisfier party = Object.Instantiate(CharacterConfig.instance.partyPrefab, anna.transform.position + Vector3.right * 7f, Quaternion.identity).GetComponent<PartyDesireSatisfier>();
        Assert.Equal(Character.State.Playing, party.DetermineReactionState(anna));
        DesireSatisfier lookout = Named("Lookout").GetComponent<DesireSatisfier>();
        // 0.9 toward -z from the lookout gives Looking. After 9 more toward -z, each of the three
        // satisfiers answers Walking.
        anna.transform.position = lookout.transform.position + Vector3.back * 0.9f;
        Assert.Equal(Character.State.Looking, lookout.DetermineReactionState(anna));
        anna.transform.position += Vector3.back * 9f;
        Assert.Equal(new[] { Character.State.Walking, Character.State.Walking, Character.State.Walking },
            new DesireSatisfier[] { sven, party, lookout }.Select(s => s.DetermineReactionState(anna)));

        CharacterPathfinder facing = anna.GetComponent<CharacterPathfinder>();
        // Stopped by an animation, a hero turns toward its target.
        anna.transform.position = lookout.transform.position + Vector3.right * 3f;
        anna.GetComponentInChildren<Animator>().Play("Look");
        facing.SetTarget(lookout);
        Play("wait 15");
        Assert.True(facing.CheckFacing(-Vector3.right, 20), "faces its target");
        // Turned to face +z, a direction 15 off is within the tolerance of 20 and one 25 off the
        // other way is not. Once she is Running, 80 passes and 100 fails, so running widens the
        // tolerance to somewhere between 80 and 100.
        anna.transform.rotation = Quaternion.identity;
        Assert.True(facing.CheckFacing(Quaternion.Euler(0f, 15f, 0f) * Vector3.forward, 20));
        Assert.False(facing.CheckFacing(Quaternion.Euler(0f, -25f, 0f) * Vector3.forward, 20));
        anna.state = Character.State.Running;
        Assert.True(facing.CheckFacing(Quaternion.Euler(0f, 80f, 0f) * Vector3.forward, 20));
        Assert.False(facing.CheckFacing(Quaternion.Euler(0f, 100f, 0f) * Vector3.forward, 20));
    }

    [Fact]
    public void AHeldCharacterIsNoSatisfierAndIsLetGoAtItsTopSpeedAtMost()
    {
        Globe(SavedCharacter("Anna", 2, 4) + SavedCharacter("Elsa", 3, 4) + SavedCharacter("Sven", 5, 6));
        Enter();
        HeroCharacter anna = Hero(Character.Type.Anna);
        CharacterSensor sensor = Hero(Character.Type.Elsa).GetComponent<CharacterSensor>();
        // A free hero is among what a nearby hero's sensor offers. Once picked up, she drops out
        // of that list, and she comes back on release.
        Assert.Contains(anna.GetComponent<DesireSatisfier>(), sensor.GetSatisfactionNearby());
        Vector3 from = InputScript.PointOf(anna.gameObject);
        Player.Down(from);
        Player.Move(from + new Vector3(30f, 0f, 0f));
        Play("wait 10");
        Assert.True(anna.pickedUp);
        Assert.DoesNotContain(anna.GetComponent<DesireSatisfier>(), sensor.GetSatisfactionNearby());
        // A velocity of 10 along z is set while she is held; on release its size must equal
        // maxHeroVelocity to three places.
        anna.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 10f);
        Player.Up();
        Assert.Equal(CharacterConfig.instance.maxHeroVelocity, anna.GetComponent<Rigidbody>().velocity.magnitude, 3);
        Assert.Contains(anna.GetComponent<DesireSatisfier>(), sensor.GetSatisfactionNearby());
        // A snowgie let go is held down, not lifted.
        CharacterManager.instance.SpawnSnowgie(new Vector3(4f, 0f, 2f));
        Play("wait 40");
        SnowgieCharacter snowgie = Find<SnowgieCharacter>();
        from = InputScript.PointOf(snowgie.gameObject);
        Player.Down(from);
        Player.Move(from + new Vector3(30f, 0f, 0f));
        Play("wait 10");
        // The snowgie gets the same 10 along z; on release its vertical velocity must be negative.
        snowgie.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 10f);
        Player.Up();
        Assert.True(snowgie.GetComponent<Rigidbody>().velocity.y < 0f, "a snowgie let go is held down");

        // Nor is a held mount ridden, though its rider still wants to ride it.
        SvenRide sven = Find<SvenRide>();
        // Anna is set to ride Sven both in her animation and as her AI target, then Sven is
        // dragged; he must end with no rider.
        anna.GetComponent<CharacterAnimator>().PlayAnimationForDesire(Desire.Type.Ride, sven.GetComponent<DesireSatisfier>());
        anna.GetComponent<CharacterAI>().ForceTarget(Desire.Type.Ride, sven.GetComponent<DesireSatisfier>());
        Player.Drag(InputScript.PointOf(sven.gameObject), Screen(5f, 3f), 10);
        Assert.Null(sven.rider);
    }

    [Fact]
    public void CharacterManagerKeepsOneCharacterOfEachType()
    {
        // Two Elsas are saved, at (1, 3) and (4, 5). Only the one at (4, 0.05, 5) is kept, and the
        // dictionary holds two entries, Elsa and Anna.
        Globe(SavedCharacter("Elsa", 1, 3) + SavedCharacter("Elsa", 4, 5) + SavedCharacter("Anna", 2, 6));
        Enter();
        HeroCharacter elsa = Hero(Character.Type.Elsa);
        Assert.Equal(new Vector3(4f, 0.05f, 5f), elsa.FindBoundsWithinAnchor(new Bounds()).center);
        Assert.Equal(elsa, CharacterManager.instance.characterDict[Character.Type.Elsa]);
        Assert.Equal(2, CharacterManager.instance.characterDict.Count);
        // Adding the kept Elsa again must not destroy her: after a wait she still compares unequal
        // to null.
        CharacterManager.instance.AddCharacter(elsa);
        Play("wait 1");
        Assert.True(elsa != null, "a character added again is kept");
    }
}
