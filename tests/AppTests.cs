using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

/// <summary>
/// The app as the user starts it: the phone launching MainActivity, then taps.
/// </summary>
public class AppTests : Fresh
{
    /// <summary>
    /// The embedded configuration's menu: the welcome label, the list's height request, then the
    /// numbered rows, each row but the last followed by a separator.
    /// </summary>
    private const string Menu = "=== KeepScreenOn, Fullscreen\nBienvenue dans ALRENOR\n(150 high)\n1. Carte\n----\n2. Encyclopédie\n----\n3. Météo\n";
    private const string Buttons = "=== KeepScreenOn, Fullscreen\n[close]\n[back]\n[forward]\n";
    private readonly FormsAppCompatActivity _phone;

    /// <summary>
    /// Fresh's constructor runs first, so the launch sees no saved configuration and no
    /// configuration address.
    /// </summary>
    public AppTests() => _phone = Phone.Launch();

    private string Tap(params string[] taps)
    {
        foreach (string tap in taps)
            Phone.Tap(_phone, tap);
        return Phone.Screen(_phone);
    }

    [Fact]
    public void StartShowsTheMenuFromTheConfiguration()
        => Assert.Equal(Menu, Phone.Screen(_phone));

    [Fact]
    public void RowTapOpensTheContentPageOnItsUrl()
        => Assert.Equal(Buttons + "https://fr.wikipedia.org back:False forward:False location:\n", Tap("2"));

    [Fact]
    public void LinksBackForwardAndCloseMoveThroughTheHistory()
    {
        Tap("2");
        var loading = Application.Current.MainPage.Navigation.ModalStack.Single().FindByName<Image>("imgLoading");
        var shown = new List<bool>();
        loading.PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName)
                shown.Add(loading.IsVisible);
        };

        // Following a link cuts off any forward history, so the forward tap after it changes
        // nothing.
        Assert.Equal(Buttons + "https://fr.wikipedia.org/wiki/A back:True forward:False location:\n", Tap("open https://fr.wikipedia.org/wiki/A", "forward"));
        Assert.Equal(new[] { true, false }, shown);
        // The second back has no earlier page and is ignored.
        Assert.Equal(Buttons + "https://fr.wikipedia.org back:False forward:True location:\n", Tap("back", "back"));
        Assert.Equal(Buttons + "https://fr.wikipedia.org/wiki/A back:True forward:False location:\n", Tap("forward"));
        Assert.Equal(Menu, Tap("close"));
    }

    [Fact]
    public void LocationIsAskedWhenNotHeldThenGrantedAtOnce()
    {
        // No location permission is held yet, so locate opens the system prompt for both
        // permissions and the page stays unanswered.
        Assert.EndsWith("location:\n> Allow android.permission.ACCESS_COARSE_LOCATION, android.permission.ACCESS_FINE_LOCATION? [allow/deny]\n", Tap("1", "locate"));
        Assert.EndsWith("location:True\n", Tap("allow"));
        // With the permission granted, the new page's request is answered without a prompt.
        Assert.EndsWith("https://www.example.org/ back:True forward:False location:True\n", Tap("open https://www.example.org/", "locate"));
    }

    [Fact]
    public void AfterARefusalTheExplanationComesFirst()
    {
        Assert.EndsWith("location:False\n", Tap("1", "locate", "deny"));
        // A refused permission makes the app explain itself before asking again.
        Assert.EndsWith("> Localisation GPS: ALRENOR a besoin de votre autorisation pour vous localiser sur la carte [ok]\n", Tap("open https://www.example.org/", "locate"));
        Assert.EndsWith("[allow/deny]\n", Tap("ok"));
        Assert.EndsWith("location:True\n", Tap("allow"));
    }
}
