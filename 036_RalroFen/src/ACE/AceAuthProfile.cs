/*
 * Holds one authorization profile and its authorizations, keyed by AuthId. It is built only
 * through Initilaize, because the constructor is private. AceAcPerson.Initialize copies these
 * authorizations when a person is created from the profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using W32_ACEInterface;

#pragma warning disable CC0091 // Use static method
namespace RalroFen.ACE
{
    internal class AceAuthProfile : AceObject<AceDbAuthProfile>
    {
        Dictionary<String, AceAuthorization> _authorizations;
        /// <summary>
        /// Exposes the same dictionary object through a read-only interface type, not a copy.
        /// </summary>
        public IReadOnlyDictionary<String, AceAuthorization> Authorizations { get { return _authorizations; } }

        public String ProfileId { get; set; }
        public String ShortName { get; set; }
        public String ClientId { get; set; }
        public Boolean Visitor { get; set; }

        private AceAuthProfile(AceObjectModel model, AceDbAuthProfile info) : base(model, info) { }

        /// <summary>
        /// ToDictionary throws ArgumentException if two authorizations share an AuthId.
        /// </summary>
        internal static AceAuthProfile Initilaize(AceObjectModel model, AceDbAuthProfile info, IReadOnlyList<AceAuthorization> authorizations) =>
            new AceAuthProfile(model, info)
            {
                _authorizations = authorizations.ToDictionary(a => a.AuthId)
            };
    }
}
#pragma warning restore CC0091 // Use static method
