/*
 * Maps one venue JSON object to a Venue, reading each field by name and deriving a few values. The
 * distance property feeds three properties: DistanceProvided records whether the token exists,
 * DistanceInKilometres takes it as given, and DistanceInMiles divides it by the
 * kilometres-per-mile ratio and rounds. Images come from CreateStrings, and Uri builds an absolute
 * Uri from UriString each time it is read.
 */
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using GarvaTo.Internal;

namespace GarvaTo.Private.Types.Gigs
{
    using System.Collections.Generic;
    using System.Linq;

    public sealed class Venue
    {

        #region Constants

        /// <summary>
        /// Kilometres in one mile, so dividing a kilometre count by it gives miles.
        /// </summary>
        private const double MilesToKilometres = 1.609344;

        #endregion

        #region Properties

        public string Address { get; set; }

        public string Name { get; set; }

        public string Id { get; set; }

        public string Type { get; set; }

        public string Country { get; set; }

        public string Description { get; set; }
        public string UriString { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        /// <summary>
        /// Separates a real zero distance from a missing one, since a missing distance also leaves
        /// both integer distance fields at 0.
        /// </summary>
        public bool DistanceProvided { get; set; }

        public int DistanceInKilometres { get; set; }
        public int DistanceInMiles { get; set; }
        public string Phone { get; set; }

        public string PostalCode { get; set; }

        public IList<string> Images { get; set; }

        public Uri Uri
        {
            get
            {
                // A new Uri is built on every read, so a null or relative UriString throws here
                // rather than during parsing.
                return new Uri(UriString, UriKind.Absolute);
            }
        }
        #endregion

        #region Methods

        internal static Venue FromJToken(JToken item)
        {
            // Worked example for a distance of 10: DistanceInKilometres is 10 and DistanceInMiles
            // is Math.Round(10 / 1.609344) = Math.Round(6.21…) = 6; the int is divided as a
            // double, so no integer truncation happens before rounding.
            var venue = new Venue
            {
                Name = item.Value<string>("name"),
                Address = item.Value<string>("address"),
                Id = item.Value<string>("id"),
                Type = item.Value<string>("type"),
                Country = item.Value<string>("country"),
                Description = item.Value<string>("description"),
                UriString = item.Value<string>("uri"),
                Latitude = item.Value<double>("latitude"),
                Longitude = item.Value<double>("longitude"),
                Images = CreateStrings(item.Value<JArray>("images")),
                City = item.Value<string>("city"),
                State = item.Value<string>("state"),
                DistanceProvided = item.SelectToken("distance") != null,
                Phone = item.Value<string>("phone"),
                DistanceInKilometres = item.Value<int>("distance"),
                DistanceInMiles = (int)Math.Round(item.Value<int>("distance") / MilesToKilometres),
                PostalCode = item.Value<string>("postalcode"),
            };
            return venue;
        }

        /// <summary>
        /// A missing array gives an empty list. Only the array's null elements are skipped; a JSON
        /// null element can still give a null string.
        /// </summary>
        static IList<string> CreateStrings(JArray array)
        {
            if (array == null)
            {
                return new List<string>();
            }

            return array.Where(item => item != null).Select(item => item.Value<String>()).ToList();
        }
        #endregion
    }
}
