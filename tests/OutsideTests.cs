/*
 * Checks behaviour that depends on values from outside the game: the main menu's version label,
 * the website button's alert for the current Application.internetReachability, the build variant
 * worked out from Application.identifier, and the log lines of the analytics components. Each
 * check first sets a static Application value or builds scene objects, then drives input through
 * Play, then reads component state or the collected Log.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs that rest on the outside code: the main menu's version label and website button, the build variant
/// read from the bundle identifier, and the analytics components.
/// </summary>
public class OutsideTests : GameTest
{
    [Fact]
    public void TheVersionLabelShowsTheBundleVersion()
    {
        Play("wait 1");
        Assert.Equal("Version 1.0", Named("VersionText").GetComponent<Text>().text);
    }

    [Theory]
    [InlineData(NetworkReachability.NotReachable, "Alert: No internet connection | No internet connection | Yes | ")]
    [InlineData(NetworkReachability.ReachableViaCarrierDataNetwork, "Alert: Leave the game? | This opens our website outside the game. Go on? | Yes | No")]
    public void TheWebsiteButtonPromptsBeforeLeavingOrSaysThereIsNoNetwork(NetworkReachability network, string alert)
    {
        // Set before the tap because the expected alert differs with it. With no network the alert
        // has a single button, and over a carrier connection it asks Yes or No.
        Application.internetReachability = network;
        Play("tap @WebsiteButton");
        // Assert.Single also fails if a second line starts with Alert. The line holds the title,
        // the message and both button labels joined by " | ".
        Assert.Equal(alert, Assert.Single(Log.Split('\n'), line => line.StartsWith("Alert")));
        Assert.Contains("Analytics GameAction: home_screen, website", Log);
    }

    [Theory]
    [InlineData("com.example.paintmycat_goo", BuildOptionData.Project.pmCatPremium, true, "GooglePlay")]
    [InlineData("com.example.paintmycar", BuildOptionData.Project.pmCarFree, false, "IOS")]
    [InlineData("com.example.zoofree", BuildOptionData.Project.pmZooFree, false, "IOS")]
    [InlineData("com.example.snowglobe", BuildOptionData.Project.pmCatFree, false, "IOS")]
    public void TheBuildVariantComesFromTheBundleIdentifier(string identifier, BuildOptionData.Project project, bool premium, string sku)
    {
        Application.identifier = identifier;
        // Nulled so the variant is resolved again from the identifier just set, not carried over
        // from an earlier case. For example, "com.example.snowglobe" must come out as pmCatFree,
        // non-premium, with IOS.
        BuildOptionHolder.runtimeBuildOption = null;
        Assert.Equal(premium, BuildOptionHolder.CheckIfPremium());
        Assert.Equal(project, BuildOptionHolder.GetProject());
        Assert.Contains("using: " + project + ":" + sku, Log);
    }

    [Fact]
    public void TheAnalyticsComponentsReportPressesAndPages()
    {
        GameObject banner = SceneKit.Ui("Banner", SceneKit.Canvas("Overlay", 10).transform, 500f, 400f, 100f, 40f, typeof(Image));
        SceneKit.Add<GameActionOnPress>(banner, c => { c.context = "home_screen"; c.action = "banner"; });
        SceneKit.Add<NavigationAnalyticOnPress>(banner, c => { c.fromLoc = "home_screen"; c.buttonPressed = "banner"; c.toLoc = "store_screen"; });
        SceneKit.Add<AdAnalyticsOnPress>(banner, c => { c.creative = "sale"; c.placement = "home"; c.type = "banner"; });
        GameObject page = SceneKit.Obj("StorePage");
        // Starts inactive so that SetActive(true) is what fires the page view and starts the timed
        // event. SetActive(false) after the wait ends the timed event.
        page.SetActive(false);
        SceneKit.Add<PageAnalyticsOnEnable>(page, c => c.location = "store_screen");
        SceneKit.Add<TimedEventOnActiveToggle>(page, c => c.eventName = "store_time");
        Play("tap @Banner");
        page.SetActive(true);
        Play("wait 30");
        page.SetActive(false);
        Assert.Contains("Analytics GameAction: home_screen, banner, , \n", Log);
        Assert.Contains("Analytics NavigationAction: home_screen, banner, store_screen\n", Log);
        Assert.Contains("Analytics AdAction: sale, home, banner\n", Log);
        Assert.Contains("Analytics PageView: store_screen\n", Log);
        Assert.Contains("Analytics TimedEvent: store_time, 1\n", Log);
    }
}
