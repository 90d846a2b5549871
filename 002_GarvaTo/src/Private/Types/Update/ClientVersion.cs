/*
 * Reads a client version entry from a JSON property named either optional or mandatory, whose
 * value holds version and description fields. FromJToken tries the optional name first and falls
 * back to mandatory. ParseClientVersion returns null when the name does not match or
 * System.Version rejects the version string with an ArgumentException, so any other property name
 * gives null.
 */
using System;
using Newtonsoft.Json.Linq;
using GarvaTo.Internal;

namespace GarvaTo.Private.Types.Update
{
    public sealed class ClientVersion
    {
        #region Constructors and Destructors

        internal ClientVersion()
        {
        }

        #endregion

        #region Properties

        public bool Mandatory { get; set; }

        public Version VersionId { get; set; }

        public string Description { get; set; }

        #endregion

        #region Internal Methods

        internal static ClientVersion FromJToken(JToken item, IMusicClientSettings settings)
        {
            // optional is tried before mandatory because, if an object does not have an optionality then it is
            // considered to be optional.
            var clientVersion = ParseClientVersion(item, "optional", false);
            if (clientVersion == null)
            {
                clientVersion = ParseClientVersion(item, "mandatory", true);
            }
            return clientVersion;
        }
        #endregion
        #region Private Methods

        private static ClientVersion ParseClientVersion(JToken rootToken, string key, bool isMandatory)
        {
            var jProperty = rootToken as JProperty;
            if (jProperty == null)
            {
                // The key check needs a property name, so a bare object or value is refused
                // outright instead of returning null.
                throw new ArgumentException("Expected json to be a JProperty", "rootToken");
            }

            if (jProperty.Name == key)
            {
                var clientVersion = new ClientVersion
                    {
                        Mandatory = isMandatory
                    };
                var versionProperty = jProperty.Value;
                var version = versionProperty.Value<string>("version");

                try
                {
                    // A version such as "2.1" parses; a null string or one with a single part such
                    // as "3" raises ArgumentException (ArgumentNullException derives from it) and
                    // drops the entry, while exceptions of other types are not caught here.
                    clientVersion.VersionId = new Version(version);
                }
                catch(ArgumentException)
                {
                    return null;
                }
                
                // Description is read only after the version parses, so a rejected entry never
                // reaches this line.
                clientVersion.Description = versionProperty.Value<string>("description");

                return clientVersion;
            }

            return null;
        }

        #endregion
    }
}
