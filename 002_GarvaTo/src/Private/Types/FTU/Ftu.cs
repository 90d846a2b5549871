using System;
using System.Collections.Generic;
using GarvaTo.Internal.Parsing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarvaTo.Private.Types.FTU
{
    /// <summary>
    /// Represents data retrieved after a call to the IMusicClient.GetDeviceFTUDataAsync() function.
    /// </summary>
    public sealed class Ftu
    {
        /// <summary>
        /// Instantiates an new instance of an FTU item. This is used during deserialization.
        /// </summary>
        /// <param name="signinExperience">The signin experience type recommended by the service.</param>
        /// <param name="variants">Variant information for the current experience.</param>
        /// <param name="territory">The territory that the ftu applies to</param>
        public Ftu(SigninExperienceEnum signinExperience,
            Dictionary<string, string> variants, string territory)
        {
            SigninExperience = signinExperience;
            Variants = variants;
            Territory = territory;
        }

        /// <summary>
        /// Represents the signin experience recommended by the service.
        /// </summary>
        public SigninExperienceEnum SigninExperience { get; private set; }

        /// <summary>
        /// Variant information for the current experience. This is optional and if no variants are recevied the property is empty.
        /// </summary>
        public Dictionary<string, string> Variants { get; private set; }

        /// <summary>
        /// Refers to the territory that this first time user setup applies to. This variable can won't display any value until first time sign in..
        /// because the user is not determined to be in any territory at that time.
        /// </summary>
        public String Territory { get; private set; }

        /// <summary>
        /// Returns null only for a null token; otherwise every field has a fallback: empty
        /// variants, Unknown experience, empty territory.
        /// </summary>
        internal static Ftu FromJToken(JObject token)
        {
            Ftu ftu = null;
            if (null != token)
            {
                var variants = new Dictionary<string, string>();
                var signinExperience = SigninExperienceEnum.Unknown;
                var territory = string.Empty;

                var variantsToken = token.SelectToken("variants");
                if (null != variantsToken)
                {
                    // The variants object is round-tripped through text; its values must be
                    // convertible to strings or this throws.
                    variants = JsonConvert.DeserializeObject<Dictionary<string, string>>(variantsToken.ToString());
                }

                if (null != token.SelectToken("signinexperience"))
                {
                    // An unrecognised value maps to Unknown instead of failing.
                    signinExperience = ParseHelper.ParseEnumOrDefault(token.Value<string>("signinexperience"), SigninExperienceEnum.Unknown);
                }

                var territoryToken = token.SelectToken("territory");
                if (null != territoryToken)
                {
                    // An explicit JSON null here yields null, not the empty-string default.
                    territory = territoryToken.Value<string>();
                }

                ftu = new Ftu(signinExperience, variants, territory);
            }

            return ftu;
        }
    }
}
