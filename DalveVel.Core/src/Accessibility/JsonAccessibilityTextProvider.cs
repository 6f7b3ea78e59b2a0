/*
 * Builds the AccessibilityTextFile from a JSON resource, using the MvvmCross resource loader and
 * Json.NET. The Accessibility class here only has private properties, each returning its own name.
 */
using System;
using MvvmCross;
using MvvmCross.Base;
using Newtonsoft.Json;

namespace DalveVel.Core.Accessibility
{

    public class Accessibility
    {
        string WelcomeMessageLabel { get { return "WelcomeMessageLabel"; } }
        string VersionLabel { get { return "VersionLabel"; } }
        string HowToUseButton { get { return "HowToUseButton"; } }
        string LoginButton { get { return "LoginButton"; } }
        string CreateAccountButton { get { return "CreateAccountButton"; } }

        public Accessibility()
        {
        }
    }


    public class JsonAccessibilityTextProvider : BaseAccessibilityTextProvider
    {
        IMvxResourceLoader _resourceLoader;

        public JsonAccessibilityTextProvider(IMvxResourceLoader resourceLoader)
        {
            _resourceLoader = resourceLoader;            
        }

        public override AccessibilityTextFile ProcessCoreTextFile()
        {
            // The loader given to the constructor is replaced here by the one resolved from IoC on
            // each call.
            _resourceLoader = Mvx.IoCProvider.Resolve<IMvxResourceLoader>();
            // With the base default Filename, the name checked is "CoreText.json", which is also
            // the name read next. If that resource is absent, an exception is thrown and
            // AccessibilityTextFile.Instance gets no value.
            if(_resourceLoader.ResourceExists(Filename + ".json"))
            {
                return JsonConvert.DeserializeObject<AccessibilityTextFile>(_resourceLoader.GetTextResource("CoreText.json"));
            }

            throw new Exception("CoreText Resource does not exist");
        }
    }
}
