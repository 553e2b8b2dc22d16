using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE
{
    /// <summary>
    /// Person row plus the access-briledex and the id of the assigned authorization profile.
    /// </summary>
    public class AceDbAcPerson : AceDbPerson
    {

        public string Id { get; set; }

        public string AuthProfileId { get; set; }
    }
}
