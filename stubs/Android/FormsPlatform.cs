// Stand-in for Xamarin.Forms' Android platform, which needs Mono.Android: it sets Forms up, shows the
// application's pages, makes the registered renderers and hands alerts to the device.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = DispatchProxy.Create<IPlatformServices, PlatformServices>();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// System resources are an empty dictionary here, so the device styles that
            /// Xamarin.Forms on Android supplies are absent.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>
        /// Answers the members that Forms calls here; the others are not supported.
        /// </summary>
        private class PlatformServices : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args)
            {
                switch (method.Name)
                {
                    case "GetAssemblies": return AppDomain.CurrentDomain.GetAssemblies();
                    // The theme is always Light here, whereas Xamarin.Forms on Android reads it
                    // from the device's night mode.
                    case "get_RequestedTheme": return OSAppTheme.Light;
                    default: throw new NotSupportedException(method.Name);
                }
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        void SetElement(VisualElement element);
    }

    public class FormsAppCompatActivity : Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        /// <summary>
        /// The renderer made for each element of the pages shown.
        /// </summary>
        public Dictionary<Element, IVisualElementRenderer> Renderers { get; } = new Dictionary<Element, IVisualElementRenderer>();

        protected void LoadApplication(Application application)
        {
            // Only the alert's cancel button is offered, lowercased as its typed answer;
            // Xamarin.Forms on Android also shows the accept button when one is given.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
                Show($"{alert.Title}: {alert.Message}", new Dictionary<string, Action> { [alert.Cancel.ToLowerInvariant()] = () => alert.SetResult(false) }));
            application.ModalPushed += (sender, e) => Display(e.Modal);
            Display(application.MainPage);
        }

        private void Display(Page page)
        {
            page.IsPlatformEnabled = true;

            foreach (Element element in ((IElementController)page).Descendants())
            {
                var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, this);
                if (renderer != null)
                {
                    Renderers[element] = renderer;
                    renderer.SetElement((VisualElement)element);
                }
            }
        }
    }

    public class WebViewRenderer : IVisualElementRenderer
    {
        private readonly Context _context;

        public WebViewRenderer(Context context) => _context = context;

        public WebView Element { get; private set; }
        public global::Android.Webkit.WebView Control { get; private set; }

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = (WebView)element;
            OnElementChanged(new ElementChangedEventArgs<WebView>(oldElement, Element));

            var controller = (IWebViewController)Element;
            controller.GoBackRequested += (sender, e) => Control.GoBack();
            controller.GoForwardRequested += (sender, e) => Control.GoForward();
            Element.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName)
                    Load();
            };
            Load();
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<WebView> e)
            => Control = Control ?? new global::Android.Webkit.WebView(_context);

        protected void UpdateCanGoBackForward()
        {
            var controller = (IWebViewController)Element;
            controller.CanGoBack = Control.CanGoBack();
            controller.CanGoForward = Control.CanGoForward();
        }

        private void Load()
        {
            // Only URL sources load here; the Xamarin.Forms renderer also loads HTML sources.
            if (Element.Source is UrlWebViewSource source && source.Url != null)
                Control.LoadUrl(source.Url);
        }
    }
}
