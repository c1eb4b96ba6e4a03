// Stand-in for the Android phone: launches the activity marked MainLauncher as Android does, prints the
// screen as text and takes typed taps from standard input, one a line, until the input ends.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

public static class Phone
{
    public static void Main()
    {
        var activity = Launch();
        Console.Write(Screen(activity));
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Tap(activity, line.Trim());
            Console.Write(Screen(activity));
        }
    }

    public static FormsAppCompatActivity Launch()
    {
        // The launcher activity is found by reflection over the app's assembly, and Single throws
        // when none or several carry MainLauncher; Android reads this from the manifest.
        Type type = typeof(ALRENOR.Droid.Resource).Assembly.GetTypes()
            .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        var activity = (FormsAppCompatActivity)Activator.CreateInstance(type);
        // Only OnCreate runs, with a null bundle as on a first start; Android would go on to start
        // and resume the activity.
        activity.PerformCreate(null);
        return activity;
    }

    private static Page Shown
        => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() ?? Application.Current.MainPage;

    private static Android.Webkit.WebView Browser(FormsAppCompatActivity activity, WebView web)
        => ((WebViewRenderer)activity.Renderers[web]).Control;

    public static string Screen(FormsAppCompatActivity activity)
    {
        var screen = new StringBuilder($"=== {activity.Window.Flags}\n");
        Print(Shown, activity, screen);
        if (activity.Prompt != null)
            screen.AppendLine("> " + activity.Prompt);
        return screen.ToString();
    }

    private static void Print(Element element, FormsAppCompatActivity activity, StringBuilder screen)
    {
        if (element is VisualElement visual && !visual.IsVisible)
            return;

        switch (element)
        {
            case Label label:
                screen.AppendLine(label.Text);
                break;
            case BoxView _:
                screen.AppendLine("----");
                break;
            case Image image:
                screen.AppendLine($"({image.Source})");
                break;
            case Button button:
                screen.AppendLine($"[{button.AutomationId}]");
                break;
            case WebView web:
                var control = Browser(activity, web);
                screen.AppendLine($"{control.Url} back:{web.CanGoBack} forward:{web.CanGoForward} location:{control.LocationAllowed}");
                break;
            case ListView list:
                screen.AppendLine($"({list.HeightRequest} high)");
                for (int i = 0; i < list.TemplatedItems.Count; i++)
                {
                    screen.Append($"{i + 1}. ");
                    Print(((ViewCell)list.TemplatedItems[i]).View, activity, screen);
                }
                return;
        }

        foreach (Element child in ((IElementController)element).LogicalChildren)
            Print(child, activity, screen);
    }

    /// <summary>
    /// While a prompt is open only its answers are taken; else a row number, a button's id, "open URL"
    /// for a link followed in the page or "locate" for the page asking for the location.
    /// </summary>
    public static void Tap(FormsAppCompatActivity activity, string input)
    {
        var elements = ((IElementController)Shown).Descendants();
        var list = elements.OfType<ListView>().FirstOrDefault();
        var web = elements.OfType<WebView>().FirstOrDefault();

        if (activity.Prompt != null)
            activity.Answer(input);
        else if (list != null && int.TryParse(input, out int row) && row >= 1 && row <= list.TemplatedItems.Count)
            ((IListViewController)list).NotifyRowTapped(row - 1, list.TemplatedItems[row - 1]);
        else if (web != null && input.StartsWith("open "))
            Browser(activity, web).Follow(input.Substring(5));
        else if (web != null && input == "locate")
            Browser(activity, web).Locate();
        else
            (elements.OfType<Button>().FirstOrDefault(b => b.AutomationId == input) as IButtonController)?.SendClicked();
    }
}
