/*
 * Visitor row: every AceDbAcPerson column plus VisId, the id AceVisitor uses to fetch and save the
 * record.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE
{
    public class AceDbVisitor : AceDbAcPerson
    {

        public string VisId { get; set; }
    }
}
