/*
 * Tests small scene components by driving the game with input-script commands and frame waits,
 * then reading object transforms, particle counts, component state and the captured log. The first
 * test checks motion over time, the second checks responses to taps and drags, and the third
 * checks removal by platform, edition or elapsed time. Each test starts by writing slot 1's save
 * through Globe, so the scene it enters holds known objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The small scene components, one test per kind of behaviour: motion over time, reaction to a touch, and
/// removal by platform, edition or time.
/// </summary>
public class ComponentTests : GameTest
{
    [Fact]
    public void SnowflakesSpinInSparklesEffectsRiseAndGoMarkersFaceTheCameraAndPanelsSwingTurnAndSlide()
    {
        // SavedHouse(1, 3) saves a finished house on cells (1, 3), (1, 4), (2, 3) and (2, 4),
        // centred at x 1.5 and z 3.5.
        Globe(SavedHouse(1, 3) + AmbienceTests.Elsa);
        Enter();
        // Spawning triple objects around the house's grid object creates the snowflake whose child
        // Flake is measured below.
        TripleObjectManager.instance.SpawnTripleObjects(Find<ProcessGridObject>(), 1f);
        Play("wait 20");
        Transform flake = Named("Snowflake(Clone)/Flake").transform;
        Assert.Equal(4, flake.parent.Find("Sparkles").GetComponent<ParticleSystem>().particleCount);
        Assert.Contains("Vertices: 4", Log);
        // Keeps the flake's rotation now, so the turn made during the next wait can be measured.
        Quaternion turn = flake.rotation;
        GameObject highlight = Object.Instantiate(TripleConfig.instance.tripleSelectionHighlightPrefab);
        ParticleManager.instance.DropObject(Vector3.zero);
        GameObject burst = Named("DropParticles(Clone)");
        Find<ProcessBuildStages>().GetComponentInChildren<RevealParticles>().PlayRevealParticles();
        Assert.NotNull(Named("RevealParticles(Clone)"));
        // These fifteen frames are shared by several checks: the flake's spin, the highlight's
        // turn, the burst's rise and the reveal effect's removal.
        Play("wait 15");
        // Quaternion.Angle is the total angle between the two rotations, so 45 degrees is counted
        // whichever axis the flake spins about.
        Assert.Equal(45f, Quaternion.Angle(turn, flake.rotation), 0);
        Assert.Equal(45f, Quaternion.Angle(Quaternion.identity, highlight.transform.rotation), 0);
        Assert.Equal(0.25f, burst.transform.position.y, 2);
        Assert.Equal(0.5f, burst.transform.Find("Spark").localPosition.magnitude, 1);
        // The burst's start colour has to be one of the entries in its RandomParticleStartColour
        // list.
        Assert.Contains(burst.GetComponent<ParticleSystem>().startColor, burst.GetComponent<RandomParticleStartColour>().colours);
        Assert.Null(Named("RevealParticles(Clone)"));
        Assert.Null(Find<RevealParticles>());
        Play("wait 50");
        // Unity's == treats a destroyed object as equal to null, while the reference itself is
        // still set, so Assert.Null would fail here.
        Assert.True(burst == null);

        // A dot product above 0.999 between unit vectors means they lie within about 2.6 degrees
        // of each other, so the marker faces back toward the camera.
        Assert.True(Vector3.Dot(-Camera.main.transform.forward, Named("Elsa(Clone)/Marker").transform.forward) > 0.999f);
        Transform face = Object.Instantiate(CharacterConfig.instance.npcPrefab, new Vector3(2f, 0f, 2f), Quaternion.identity).transform.Find("Face");
        Play("wait 1");
        Vector3 toCamera = Camera.main.transform.position - face.position;
        // The camera direction is flattened to the ground plane before comparing, so only the
        // face's turn about the vertical axis is tested, not any tilt.
        Assert.True(Vector3.Dot(new Vector3(toCamera.x, 0f, toCamera.z).normalized, face.forward) > 0.999f);

        Play("tap @BuildButton", "wait 40");
        // Maps the yaw from 0..360 into -180..180, for example 350 becomes (530 % 360) - 180 =
        // -10, so a small swing either side of zero can be checked.
        float swing = (PreviewManager.instance.previewObjects[0].transform.eulerAngles.y + 180f) % 360f - 180f;
        Assert.InRange(swing, -15f, 15f);
        // Zero would mean the preview never swung, so the range check alone is not enough.
        Assert.NotEqual(0f, swing);

        GameObject popup = Find<EnterSceneController>().iapPopup;
        popup.SetActive(true);
        Play("wait 5");
        // Five frames after activation the popup should still be partway up its slide. After
        // twenty frames in all it should rest at y 0.
        Assert.InRange(popup.transform.position.y, -300f, -1f);
        Play("wait 15");
        Assert.Equal(0f, popup.transform.position.y);

        // The camera is found with inactive children included, because the flyby rig is switched
        // on only in the next line.
        Camera drone = Find<EnterSceneController>().flybyCamera.GetComponentInChildren<Camera>(true);
        drone.transform.parent.gameObject.SetActive(true);
        Play("wait 60");
        // The tolerance is 0.998, a little looser than the marker's, for a camera that is still
        // tracking its target.
        Assert.True(Vector3.Dot((Named("FlybyTarget").transform.position - drone.transform.position).normalized, drone.transform.forward) > 0.998f);
    }

    [Fact]
    public void TouchesOpenAndCloseWhatTheySayTheTabClicksItselfAndTheRowsScroll()
    {
        // Two saved houses, one at (1, 3) and one at (3, 3).
        Globe(SavedHouse(1, 3) + SavedHouse(3, 3));
        Play("wait 2", "tap @StoreButton", "wait 40");
        Transform row = Named("Packages/Row").transform;
        Assert.Equal("BuyAnna", Find<HorizontalScrollSnap>().centeredObject.name);
        // A leftward drag of 208 pixels should move the snap one package on, from BuyAnna to
        // BuyKristoff.
        Play("drag 304 400 96 400", "wait 2");
        Assert.Equal("BuyKristoff", Find<HorizontalScrollSnap>().centeredObject.name);
        Play("tap @Store/CloseButton", "tap @StoreButton", "wait 2");
        // Opening the store should log all three analytics events.
        Assert.All(new[] { "NavigationAction: home_screen, store, store_screen", "PageView: store_screen", "TimedEvent: store_time" }, e => Assert.Contains("Analytics " + e, Log));
        // Checks that the reopened row stands at x 200.
        Assert.Equal(200f, row.position.x);
        Play("tap @Store/CloseButton");
        Enter();
        GameObject popup = Find<EnterSceneController>().iapPopup;
        popup.SetActive(true);
        Play("wait 20", "tap @IapPopup/CloseButton");
        // The close button deactivates the popup rather than destroying it, so its reference stays
        // usable.
        Assert.False(popup.activeSelf);
        Play("tap @WorldViewButton", "wait 40", "tap @DroneButton", "wait 1");
        Assert.NotNull(Named("FlybyCamera"));
        Play("tap @DroneButton", "wait 1");
        Assert.Null(Named("FlybyCamera"));

        Play("tap 500 300", "wait 40", "tap @BuildButton", "wait 3");
        // The first TabClick is logged on opening the build menu, before any tab is tapped.
        Assert.Contains("Audio: TabClick", Log);
        Play("tap @BuildingTab");
        // Counting lines that start with the entry requires exactly two, one from opening and one
        // from the tap, so a repeated click sound fails.
        Assert.Equal(2, Log.Split('\n').Count(l => l.StartsWith("Audio: TabClick")));
        Transform content = Find<PreviewCanvas>().scrollRect.content;
        float x = content.position.x;
        Play("drag 200 60 100 60");
        // Any change of the content's x shows that the drag scrolled the preview list.
        Assert.NotEqual(x, content.position.x);
    }

    [Fact]
    public void WhatThisPlatformOrEditionDoesNotShowGoesAndTimedPartsWaitTheirTime()
    {
        // An empty globe, with no saved objects.
        Globe();
        Play("wait 2");
        Assert.Null(Named("MovieButton"));
        Assert.Null(Named("IntroMovie"));
        // The intro movie is gone, yet the preference records it as played.
        Assert.Equal(1, PlayerPrefs.GetInt("introMoviePlayed", 0));
        Assert.NotNull(Named("WebsiteButton"));
        Assert.Equal(CameraClearFlags.SolidColor, Camera.main.clearFlags);
        // Checks that the camera rect height is 16/9 to three decimals.
        Assert.Equal(16f / 9f, Camera.main.rect.height, 3);
        Assert.NotNull(Find<PromptForRatingThenDestroy>());
        Play("wait 100");
        Assert.Null(Find<PromptForRatingThenDestroy>());
        // Within the first hundred frames the ad line is absent, and it appears within the next
        // two hundred.
        Assert.DoesNotContain("Show ad now", Log);
        Play("wait 200");
        Assert.Contains("Show ad now", Log);
        Enter();
        GameObject ghost = Object.Instantiate(ProcessConfig.instance.ghostPrefab);
        Play("wait 1");
        // The ghost is destroyed within one frame of being created, and the Unity == check sees
        // the destroyed object as null.
        Assert.True(ghost == null);
    }
}
