// Stand-in for the web pages the app's environment names (terms, privacy, questions and answers, leaflet,
// help, ...): a plain page each, and the home page the web screens' reachability check looks at.
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DalveVel.Servers
{
    internal static class WebPages
    {
        private static readonly (string Path, string Title)[] Pages =
        {
            ("/", "DalveVel"),
            ("/terms", "Terms and conditions"),
            ("/privacy", "Privacy policy"),
            ("/qanda/general", "Questions and answers: general"),
            ("/qanda/holder", "Questions and answers: the holder"),
            ("/qanda/bluetooth", "Questions and answers: Bluetooth"),
            ("/leaflet", "Product leaflet"),
            ("/help", "Help and support"),
            ("/video", "How to use"),
            ("/purchase", "Get a holder"),
            ("/rating", "Rate the app")
        };

        public static IResult Page(string title, string body) =>
            Results.Content($"<!DOCTYPE html><html><head><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1><p>{body}</p></body></html>", "text/html");

        public static void Map(WebApplication app)
        {
            foreach (var (path, title) in Pages)
                app.MapGet(path, () => Page(title, $"This is the {WebUtility.HtmlEncode(title.ToLowerInvariant())} page."));
        }
    }
}
