/*
 * Immutable set of service settings whose address is parsed once into a Uri when the object is
 * built.
 */
using System;

namespace DalveVel.Core.ServiceKit
{
    public class ServiceValues
    {
        public readonly string Name;
        public readonly string Region;
        public readonly string Url;
        public readonly Uri Uri;

        public ServiceValues(string name, string region, string url)
        {
            Name = name;
            Region = region;
            Url = url;
            // Throws for a null or invalid URL.
            Uri = new Uri(url);
        }
    }
}
