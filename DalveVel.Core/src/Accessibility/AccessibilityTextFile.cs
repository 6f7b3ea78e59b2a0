/*
 * Resolves accessibility strings for the current culture. AccessibilityText.Create takes
 * CultureInfo.CurrentCulture.Name, asks the AccessibilityTextFile singleton for that language's
 * items and returns the value whose key matches. The singleton is built on first access to
 * Instance by the IAccessibilityTextProvider resolved from MvvmCross IoC. ByLanguage turns its
 * multi-language items into one flat list per language code, held in a static cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using Newtonsoft.Json;

namespace DalveVel.Core.Accessibility
{
    public class AccessibilityText
    {
        public string Key { get; set; }
        AccessibilityText() { }

        public static string Create(string key)
        {         
            var cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            
            //"en-US"
            var language = cultureInfo.Name;

            // Matching is exact. With culture "en-US", only items that hold a Language whose Code
            // is "en-US" count, and an unknown key yields null through the null-conditional.
            return AccessibilityTextFile.Instance.ByLanguage(language).Where(ct => ct.Key == key).FirstOrDefault()?.Value;
        }
    }

    public sealed class AccessibilityTextFile
    {
        static readonly Lazy<AccessibilityTextFile> lazyCoreTextFile =
            new Lazy<AccessibilityTextFile>(() => CreateCoreTextFile());

        static AccessibilityTextFile CreateCoreTextFile() => Mvx.IoCProvider.Resolve<IAccessibilityTextProvider>().ProcessCoreTextFile();

        static Dictionary<string, IList<AccessibilityTextItem>> _cachedLanguages = new Dictionary<string, IList<AccessibilityTextItem>>();

        AccessibilityTextFile() { }

        public static AccessibilityTextFile Instance { get { return lazyCoreTextFile.Value; } }

        public IList<AccessibilityTextFileItem> Items { get; set; }

        public IList<AccessibilityTextItem> ByLanguage(string code)
        {            
            if(_cachedLanguages.ContainsKey(code))
            {                
                return _cachedLanguages[code];
            }

            // Keeps only the items that have a translation for this code and copies their key,
            // comment and that translation's value. If an item lists the same code twice, First
            // takes the earlier one.
            var itemsForLanguage = Items.ToList().FindAll(ct => ct.Languages.Any(l => l.Code == code)).Select(s => new AccessibilityTextItem()
            {
                Comment = s.Comment,
                Key = s.Key,
                Value = s.Languages.First(l => l.Code == code).Value
            }).ToList();

            // Later calls for the same code return this very list, so anything a caller adds to it
            // or removes from it is seen by every later lookup.
            _cachedLanguages.Add(code, itemsForLanguage);

            return itemsForLanguage;
        }        
    }

        public class AccessibilityTextFileItem
    {
        public AccessibilityTextFileItem(string key, string comment = "")
        {
            Key = key;
            Comment = comment;            
        }

        public string Key { get; set; }

        public string Comment { get; set; }   

        public IList<Language> Languages { get; set; }
    }

    public class AccessibilityTextItem
    {
        public string Key { get; set; }
        public string Comment { get; set; }
        public string Value { get; set; }
    }
}
